using System.Collections.Generic;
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
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string text, string stack, LogType type) { Logs.Add(text); }
	public virtual void Dispose() { Application.logMessageReceived -= OnLog; }

	protected bool Logged(string part) { return Logs.Exists(l => l.Contains(part)); }
}
