/*
 * Plays whole matches on the host's scene through its commands and simulated time. It covers the
 * countdown, drag steering, gathering and losing wandering NPCs, chasing, eliminations, the crown,
 * arrows and clock, and the results with their ad and rating prompts. Actors are moved to Far or
 * spaced apart so the crowd does not join the contact under test. Static counters persist between
 * matches inside one test, which the multi-round checks rely on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A match on the host's scene, from the countdown to the results; actors are placed where a test needs them.</summary>
public class MatchTests : MatchTest
{
	/// <summary>
	/// Counts NPCs under every NPC parent: free wanderers sit under the first, followers under the
	/// second.
	/// </summary>
	int Wanderers() { return Host.Ctrl.NPCParentTran.Sum(t => t.childCount); }

	[Fact]
	public void MatchStartsWithACountdown()
	{
		StartGame();
		Run("start");
		Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
		Assert.True(Logged("TJAds.ShowBanner BOTTOM"));
		Assert.Equal("01:59", Host.Game.TextTime.text);
		Assert.Equal(7, GameCtrl.ListColor.Distinct().Count());
		Assert.Equal(6, GameCtrl.ListName.Distinct().Count());
		Assert.True(Host.Ctrl.MapObj != null);
		// Right after start the first countdown step shows, and kinematic rigs hold every player
		// still.
		Assert.True(Active("Game/startCroot/startCount2") && !Active("Game/startCroot/startCount1"));
		Assert.All(GameCtrl.ListPlayers, p => Assert.True(p.gameObject.activeInHierarchy && p.PlayerRig.isKinematic));
		Assert.Equal(HostScene.Wanderers, Wanderers());
		Assert.False(GameCtrl.isStart);
		Assert.Equal(GameCtrl.ListName[0], Find("Game/ArrayArrow0/Text").GetComponent<Text>().text);
		Assert.Equal(Rival(1).mColor.ToString(), Find("Game/ArrayArrow0").GetComponent<Image>().color.ToString());
		Vector3 before = Rival(1).transform.position;
		// After 2 s the rival has not moved. One more second ends the countdown and sets isStart.
		Host.Wait(2);
		Assert.Equal(before, Rival(1).transform.position);
		Host.Wait(1);
		Assert.True(GameCtrl.isStart);
		Assert.False(Active("Game/startCroot") || Main.PlayerRig.isKinematic);
	}

	[Fact]
	public void DragSteersTheMainPlayer()
	{
		StartMatch();
		Place(Main, Far);
		// A 10-unit drag leaves the player in place. A 100-unit drag along x moves it about 6
		// units, turns it to 90° and leaves the rig velocity at zero.
		Run("drag 10 0 1");
		Assert.Equal(Far, Main.transform.position);
		Run("drag 100 0 2");
		Assert.InRange(Main.transform.position.x - Far.x, 5.5f, 6.5f);
		Assert.Equal(Far.z, Main.transform.position.z, 3);
		Assert.Equal(90, Main.RoleTran.eulerAngles.y, 3);
		Assert.Equal(Vector3.zero, Main.PlayerRig.velocity);
		Assert.False(Active("Game/TeachCG"));
	}

	[Fact]
	public void PlayersGatherFollowAndLoseWanderers()
	{
		StartMatch();
		Place(Main, Far);
		Host.Wait(0.2f);
		// PlayerScore 50 puts the main player first. Score 9 sits one below the growth step of 10,
		// so the next gathered NPC triggers growth.
		Main.PlayerScore = 50;
		Main.Score = 9;
		Host.Wait(0.3f);
		Assert.Equal(1, Main.Rank);
		int before = Wanderers();
		var npc = Wanderer(Far + new Vector3(0.5f, 0, 0));
		EngineHost.Frame();
		Assert.Same(Main, npc.Master);
		Assert.Contains(npc, Main.ListNPC);
		Assert.Equal(51, Main.PlayerScore);
		Assert.Same(Host.Ctrl.NPCParentTran[1], npc.transform.parent);
		Assert.Same(Main.mMaterial, npc.GetComponentInChildren<SkinnedMeshRenderer>().material);
		// The count rises by the placed NPC plus six more wanderers.
		Assert.Equal(before + 1 + 6, Wanderers());
		Host.Wait(0.6f);
		// Growth from 1 to 1.5 completes within 0.6 s, with the camera zoom at 4.75 for that size.
		Assert.Equal(1.5f, Main.Size, 3);
		Assert.Equal(4.75f, Main.FollowCamera.ZoomFactor, 3);
		Assert.True(Active("Game/SizeUp"));

		// At 3 units the follower closes to within 1 unit in a second. At 20 units it is released
		// in one frame, PlayerScore drops back to 50 and it returns to the wanderers' parent.
		Place(Main, Far + new Vector3(3, 0, 0));
		Host.Wait(1);
		Assert.InRange((npc.transform.position - Main.transform.position).magnitude, 0, 1);
		Place(Main, Far + new Vector3(20, 0, 0));
		EngineHost.Frame();
		Assert.Null(npc.Master);
		Assert.Equal(50, Main.PlayerScore);
		Assert.Same(Host.Ctrl.NPCParentTran[0], npc.transform.parent);
	}

	[Fact]
	public void RivalsFleeChaseAndHideFarFollowers()
	{
		StartMatch();
		Place(Main, Vector3.zero);
		Place(Rival(1), Far);
		Place(Rival(2), Far + new Vector3(2, 0, 0));
		// Rival 2, 2 units along +x with the higher score, chases toward -x, and Rival 1 flees the
		// same way. Their speeds exceed 2.5 and 2.9.
		Rival(2).PlayerScore = 20;
		EngineHost.Frame();
		Assert.True(Rival(1).PlayerRig.velocity.x < -2.9f);
		Assert.True(Rival(2).PlayerRig.velocity.x < -2.5f);

		var npc = Wanderer(Rival(3).transform.position);
		Host.Wait(0.1f);
		Assert.Same(Rival(3), npc.Master);
		// A follower whose master is far from the main player is hidden. Bringing the main player
		// within 6 units of it shows it again.
		Place(Rival(3), Far);
		EngineHost.Frame();
		Assert.False(npc.gameObject.activeSelf);
		Place(Main, Far + new Vector3(0, 0, 6));
		EngineHost.Frame();
		Assert.True(npc.gameObject.activeSelf);
	}

	[Fact]
	public void BiggerRivalEliminatesTheMainPlayerOnce()
	{
		StartMatch();
		Place(Main, Far);
		Host.Wait(0.2f);
		// Both rivals are bigger. The first contact eliminates the main player and names Rival 1
		// as the killer, and Rival 2's later contact changes neither the name nor the kill count.
		Rival(1).Size = 1.5f;
		Rival(2).Size = 1.5f;
		Place(Rival(1), Far);
		EngineHost.Frame();
		Assert.False(Main.isAlive);
		Assert.Equal(Rival(1).mName.text, Host.Game.aName.text);
		Assert.Equal(Main.mName.text, Host.Game.bName.text);
		Place(Rival(2), Far);
		Host.Wait(0.2f);
		Assert.Equal(Rival(1).mName.text, Host.Game.aName.text);
		Assert.Equal(0, GameCtrl.KillCount);
		Host.Wait(1.5f);
		Assert.Equal(SceneManager.SceneName.Finish, SceneManager.CurrentScene);
		// The loss shows the normal ad exactly once.
		Assert.Equal(1, Logs.Count(l => l == "TJAds.ShowNormal"));
	}

	[Fact]
	public void MainPlayerEliminatesASmallerRival()
	{
		StartMatch();
		// Size 1.5 against a rival of size 1 makes the main player the eliminator.
		Main.Size = 1.5f;
		Place(Main, Far);
		Place(Rival(4), Far);
		Host.Wait(1);
		Assert.False(Rival(4).isAlive);
		Assert.Equal(1, GameCtrl.KillCount);
		// Rival 4's marker is at index 3, one below its player index.
		Assert.False(Host.Ctrl.ArrayOppos[3].activeSelf);
		Assert.True(Main.isAlive);

		Rival(1).Size = 2;
		Place(Rival(1), Far);
		Host.Wait(2);
		Assert.Equal(SceneManager.SceneName.Finish, SceneManager.CurrentScene);
		// Killed by Rival 1 after one kill, the main player ranks 6th of seven, with Score shown
		// as 0.
		Assert.Equal("6", Host.Finish.Rank.text);
		Assert.Equal("1", Host.Finish.KillCount.text);
		Assert.Equal("0", Host.Finish.Score.text);
		// A new match from the title must rebuild the arrow labels, so arrow 3 shows ListName[3]
		// again.
		Run("wait 1", "title", "wait 1", "start");
		Assert.Equal(GameCtrl.ListName[3], Find("Game/ArrayArrow3/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void MatchScreenShowsClockCrownArrowsAndEnds()
	{
		StartMatch();
		Place(Main, Far);
		// Rivals 40 units apart along z stay out of each other's reach.
		for (int i = 1; i <= 6; i++) Place(Rival(i), Far + new Vector3(0, 0, 40 * i));
		Rival(3).PlayerScore = 30;
		Host.Wait(0.3f);
		// The crown moves to the top PlayerScore, Rival 3 with 30.
		Assert.Same(Rival(3).mName.transform, Host.Game.HatTran.parent);
		Assert.True(Host.Game.ArrayArrow[0].gameObject.activeSelf);
		// Rival 1 lies straight ahead along +z, so its arrow sits near the top at y 638 with no
		// rotation.
		Assert.Equal(638, Host.Game.ArrayArrow[0].anchoredPosition3D.y, 1);
		Assert.InRange(Host.Game.ArrayArrow[0].eulerAngles.z, -5, 5);
		while (Host.Game.TextTime.text != "01:00") Host.Wait(1);
		Assert.True(Active("Game/leftCroot/left60") && !Active("Game/leftCroot/left30"));
		// The one-minute notice hides again about two seconds later.
		Host.Wait(2.1f);
		Assert.False(Active("Game/leftCroot"));
		// Running out the clock ends the match with the main player alive, and its board rank
		// becomes the result rank.
		Host.Wait(60);
		WaitFor(SceneManager.SceneName.Finish);
		Assert.True(Main.isAlive);
		Assert.Equal(Main.Rank.ToString(), Host.Finish.Rank.text);
		Assert.True(AudioManager.IsPlayingClip(6));
	}

	[Fact]
	public void ResultsAskForAnAdAndARatingEveryThirdTimeAndTheNextMatchIsClean()
	{
		TJApp.channel = "meizu";
		StartGame();
		GameObject map = null;
		for (int round = 1; round <= 3; round++)
		{
			if (round > 1) Run("title", "wait 1");
			Run("start");
			// Each start must build a new map and destroy the previous one. A destroyed Unity
			// object compares equal to null.
			Assert.NotSame(map, Host.Ctrl.MapObj);
			Assert.True(map == null);
			map = Host.Ctrl.MapObj;
			// Every wanderer is accounted for: those found in the scene plus inactive followers
			// hidden from view.
			Assert.Equal(HostScene.Wanderers, Host.Ctrl.GetComponentsInChildren<NPC>().Length + GameCtrl.ListPlayers.Sum(p => p.ListNPC.Count(n => !n.gameObject.activeSelf)));
			// Every player starts alive at size 1 with Score 0 and a PlayerScore equal to its
			// follower count.
			Assert.All(GameCtrl.ListPlayers, p => Assert.True(p.isAlive && p.Size == 1 && p.Score == 0 && p.PlayerScore == p.ListNPC.Count));
			Host.Wait(3);
			Rival(1).Size = 1.5f;
			Place(Main, Far);
			Place(Rival(1), Far);
			WaitFor(SceneManager.SceneName.Finish);
			// The main player is eliminated first of seven, so it ranks 7th. The rating screen
			// appears only after the third result, and the ad only once over all three rounds.
			Assert.Equal("7", Host.Finish.Rank.text);
			Assert.True(AudioManager.IsPlayingClip(5));
			Host.Wait(1);
			Assert.Equal(round == 3, Active("Rate"));
		}
		Assert.Equal(1, Logs.Count(l => l == "TJAds.ShowNormal"));
	}

	[Fact]
	public void RatingStoresRateClosesAndRewardsTheNextMatch()
	{
		TJApp.channel = "4399";
		StartGame();
		// Closing without rating hides the screen. Rating then stores Rate as 1, logs the rate
		// call and leaves only Title open.
		SceneManager.instance.OpenScene(SceneManager.SceneName.Rate);
		Run("wait 1", "close");
		Assert.False(Active("Rate"));
		SceneManager.instance.OpenScene(SceneManager.SceneName.Rate);
		Run("wait 1", "rate");
		Assert.True(Logged("RateGame: m4399"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
		Assert.Equal(new[] { SceneManager.SceneName.Title }, SceneManager.SceneList);
		// After rating, with Count reset to 0, the next match gives the main player two followers.
		Host.Ctrl.Count = 0;
		Run("start");
		Assert.Equal(2, Main.ListNPC.Count);
	}
}
