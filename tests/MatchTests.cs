using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A match on the host's scene, from the countdown to the results; actors are placed where a test needs them.</summary>
public class MatchTests : SceneTest
{
	Player Main { get { return GameCtrl.ListPlayers[0]; } }
	Player Rival(int id) { return GameCtrl.ListPlayers[id]; }
	static readonly Vector3 Far = new Vector3(300, 0, 300);

	void StartMatch()
	{
		StartGame();
		Run("start");
		Host.Wait(3.5f);
	}
	NPC Wanderer(Vector3 at)
	{
		return Object.Instantiate(Host.Ctrl.PrefNode, at, Quaternion.identity, Host.Ctrl.NPCParentTran[0]).GetComponent<NPC>();
	}
	static void Place(Player p, Vector3 at) { p.PlayerRig.transform.position = at; }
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
		Assert.True(Active("Game/startCroot/startCount2") && !Active("Game/startCroot/startCount1"));
		Assert.All(GameCtrl.ListPlayers, p => Assert.True(p.gameObject.activeInHierarchy && p.PlayerRig.isKinematic));
		Assert.Equal(HostScene.Wanderers, Wanderers());
		Assert.False(GameCtrl.isStart);
		Assert.Equal(GameCtrl.ListName[0], Find("Game/ArrayArrow0/Text").GetComponent<Text>().text);
		Assert.Equal(Rival(1).mColor.ToString(), Find("Game/ArrayArrow0").GetComponent<Image>().color.ToString());
		Vector3 before = Rival(1).transform.position;
		Host.Wait(2);
		Assert.Equal(before, Rival(1).transform.position);
		Host.Wait(1);
		Assert.True(GameCtrl.isStart);
		Assert.False(Active("Game/startCroot") || Main.PlayerRig.isKinematic);
	}
}

