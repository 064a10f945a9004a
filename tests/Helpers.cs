using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene with cleared prefs and logs.</summary>
public abstract class EngineTest : System.IDisposable
{
	protected readonly List<string> Logs = new List<string>();

	protected EngineTest()
	{
		EngineHost.Reset();
		EngineHost.Step = 1 / 30f;
		PlayerPrefs.DeleteAll();
		TJApp.channel = "";
		TJCfg.adOpen = true;
		TJAds.rewardReady = false;
		TJIap.owned.Clear();
		Screen.width = 720;
		Screen.height = 1280;
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string text, string stack, LogType type) { Logs.Add(text); }
	public virtual void Dispose() { Application.logMessageReceived -= OnLog; }

	protected bool Logged(string part) { return Logs.Exists(l => l.Contains(part)); }
}

/// <summary>Runs the game as the host starts it; static game state is reset first, as a fresh start would have it.</summary>
public abstract class SceneTest : EngineTest
{
	protected HostScene Host;
	protected readonly StringWriter Output = new StringWriter();

	protected SceneTest()
	{
		SceneManager.SceneList.Clear();
		GameCtrl.ListPlayers.Clear();
		GameScene.ListPlayers.Clear();
		GameCtrl.isStart = false;
		GameCtrl.KillCount = 0;
		Player.initAdd = true;
		TitleScene.StartNPCCount = 0;
		typeof(FinishScene).GetField("count", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		foreach (var f in typeof(AudioManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) ((IList)f.GetValue(null)).Clear();
	}

	/// <summary>Builds the host's scene and lets its first second pass.</summary>
	protected void StartGame()
	{
		Host = HostScene.Build();
		Host.Wait(1);
	}

	/// <summary>Unloads the scene and builds it again, as a scene reload does; other static state stays.</summary>
	protected void Reload()
	{
		EngineHost.Reset();
		SceneManager.SceneList.Clear();
		StartGame();
	}

	protected void Run(params string[] commands)
	{
		foreach (var c in commands) Host.Execute(c, Output);
	}

	protected bool Active(string path) { return Find(path).gameObject.activeInHierarchy; }
	protected Transform Find(string path)
	{
		Transform t = Host.MainCanvas;
		foreach (var part in path.Split('/')) t = t.Find(part);
		return t;
	}
}

/// <summary>A running match; actors are placed where a test needs them, away from the crowd.</summary>
public abstract class MatchTest : SceneTest
{
	protected static readonly Vector3 Far = new Vector3(300, 0, 300);
	protected Player Main { get { return GameCtrl.ListPlayers[0]; } }
	protected Player Rival(int id) { return GameCtrl.ListPlayers[id]; }

	/// <summary>Starts a match and lets the countdown end.</summary>
	protected void StartMatch()
	{
		StartGame();
		Run("start");
		Host.Wait(3.5f);
	}
	protected static void Place(Player p, Vector3 at) { p.PlayerRig.transform.position = at; }
	protected NPC Wanderer(Vector3 at)
	{
		return Object.Instantiate(Host.Ctrl.PrefNode, at, Quaternion.identity, Host.Ctrl.NPCParentTran[0]).GetComponent<NPC>();
	}
	protected void WaitFor(SceneManager.SceneName screen)
	{
		for (int i = 0; i < 100 && !SceneManager.SceneList.Contains(screen); i++) EngineHost.Frame();
		Assert.Contains(screen, SceneManager.SceneList);
	}
}
