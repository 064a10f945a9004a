/*
 * Pins down the match rules by calling NPC and Player members directly once a match is running. It
 * covers who may take a follower, how Score turns into growth and shrinking, when contact
 * eliminates, and how the board orders and shows lines. Players are moved apart so only the pair
 * under test touches.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules a match rests on: stealing, growth and shrinking, elimination, the board.</summary>
public class RuleTests : MatchTest
{
	[Fact]
	public void FollowersAreStolenBySizeThenScore()
	{
		StartMatch();
		var npc = Wanderer(Far);
		// With equal size and score a follower stays with its current master. Rival 2 takes it
		// only once its Score is higher, and Rival 1 loses the point.
		foreach (var p in GameCtrl.ListPlayers) { p.Score = 0; p.PlayerScore = 0; }
		npc.Draw(Rival(1));
		npc.Draw(Rival(2));
		Assert.Same(Rival(1), npc.Master);
		Rival(2).Score = 5;
		npc.Draw(Rival(2));
		Assert.Same(Rival(2), npc.Master);
		Assert.Equal(0, Rival(1).PlayerScore);
		// Size decides before Score: Rival 3 at 1.25 fails against the current master, while Rival
		// 4 at 1.35 succeeds.
		Rival(3).Size = 1.25f;
		npc.Draw(Rival(3));
		Assert.Same(Rival(2), npc.Master);
		Rival(4).Size = 1.35f;
		npc.Draw(Rival(4));
		Assert.Same(Rival(4), npc.Master);
		Assert.Equal(5, Rival(2).Score);
		// A dead master loses its follower to any player.
		Rival(4).isAlive = false;
		npc.Draw(Rival(5));
		Assert.Same(Rival(5), npc.Master);
	}

	[Fact]
	public void ScoreGrowsAndShrinksAtItsThresholds()
	{
		StartMatch();
		var p = Rival(1);
		Place(p, Far);
		Host.Wait(0.5f);
		// Reaching 10 resets Score to 0 and grows the player to 1.5 within 0.6 s. A later 19 stays
		// below the next step.
		p.Score = 9;
		Assert.Equal(1, p.Size);
		p.Score = 10;
		Assert.Equal(0, p.Score);
		Host.Wait(0.6f);
		Assert.Equal(1.5f, p.Size, 3);
		p.Score = 19;
		Assert.Equal(1.5f, p.Size, 3);
		// Dropping below 0 at size 2 steps down a level: Score becomes 19 and size shrinks to 1.5.
		p.Size = 2;
		p.Score = -1;
		Assert.Equal(19, p.Score);
		Host.Wait(0.6f);
		Assert.Equal(1.5f, p.Size, 3);
		// At size 1 there is no lower level, so Score clamps at 0.
		p.Size = 1;
		p.Score = -1;
		Assert.Equal(0, p.Score);
		// Score changes are ignored while no match is running.
		GameCtrl.isStart = false;
		p.Score = 5;
		Assert.Equal(0, p.Score);
	}

	[Fact]
	public void OnlyAPlayerWithoutFollowersIsEliminated()
	{
		StartMatch();
		Main.Size = 1.5f;
		Place(Main, Far);
		Place(Rival(1), Far + new Vector3(0.5f, 0, 0));
		var npc = Wanderer(Far + new Vector3(0.5f, 0, 0));
		// A bigger player cannot eliminate a rival that still has a follower. Removing the
		// follower lets the next contact eliminate. Disabling the NPC's collider keeps it out of
		// further contacts.
		npc.Devour(Rival(1));
		npc.GetComponent<Collider>().enabled = false;
		Host.Wait(0.2f);
		Assert.True(Rival(1).isAlive);
		npc.RemoveMaster();
		Host.Wait(0.2f);
		Assert.False(Rival(1).isAlive);
		Assert.Equal(1, GameCtrl.KillCount);
	}

	[Fact]
	public void BoardSortsByScoreThenIdAndShowsTheOwnLineFromRankFour()
	{
		StartMatch();
		Place(Main, Far);
		for (int i = 1; i <= 6; i++) Place(Rival(i), Far + new Vector3(50 * i, 0, 0));
		Host.Wait(0.2f);
		// Ties are broken by id, higher first: Rival 5 ranks above Rival 2 at 4 points. At rank 4
		// the main player gets its own line below the top three.
		foreach (var p in GameCtrl.ListPlayers) p.PlayerScore = 0;
		Rival(2).PlayerScore = 4;
		Rival(5).PlayerScore = 4;
		Rival(1).PlayerScore = 2;
		Main.PlayerScore = 1;
		Host.Wait(0.3f);
		Assert.Equal("1." + Rival(5).mName.text + "：4", Host.Game.TextScore[0].text);
		Assert.Equal("2." + Rival(2).mName.text + "：4", Host.Game.TextScore[1].text);
		Assert.Equal("3." + Rival(1).mName.text + "：2", Host.Game.TextScore[2].text);
		Assert.Equal("4." + Main.mName.text + "：1", Host.Game.myScore.text);
		Assert.True(Active("Game/myScoreLine"));
		// Reaching rank 1 hides the own line.
		Main.PlayerScore = 9;
		Host.Wait(0.3f);
		Assert.Equal(1, Main.Rank);
		Assert.False(Active("Game/myScoreLine"));
	}
}
