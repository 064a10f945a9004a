/*
 * Checks the small helpers the game rests on. These are the per-component transform and image
 * setters, MyFunction's angle, distance, date and delay helpers, TimerManager's keyed timers, and
 * NameCreater. Timing checks run EngineHost in simulated seconds with the 1/30 s step set by
 * EngineTest, so a boundary such as 0.4 versus 0.6 s falls between frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The helpers DateSetting and MyFunction, and the rules of TimerManager and NameCreater that the game rests on.</summary>
public class HelperTests : EngineTest
{
	[Fact]
	public void DateSettingChangesOneComponent()
	{
		var t = new GameObject().transform;
		t.localPosition = new Vector3(1, 2, 3);
		// Y is set to 5, then raised by 1 to 6, while X and Z keep 1 and 3.
		t.SetLocalPositionY(5);
		t.AddLocalPositionY(1);
		t.SetEulerAnglesY(90);
		t.SetLocalScaleZ(4);
		Assert.Equal(new Vector3(1, 6, 3), t.localPosition);
		Assert.Equal(new Vector3(0, 90, 0), t.eulerAngles);
		Assert.Equal(new Vector3(1, 1, 4), t.localScale);
		var image = new GameObject().AddComponent<Image>();
		image.color = new Color(0.5f, 0.5f, 0.5f, 1);
		image.SetImageA(0);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0).ToString(), image.color.ToString());
	}

	[Fact]
	public void MyFunctionAnglesDistanceAndTimes()
	{
		// (0,-1,7) gives -90 in the ±180 range and 270 in the 0–360 range, so the z component has
		// no effect on the angle.
		Assert.Equal(-90, MyFunction.Angle180(new Vector3(0, -1, 7)), 3);
		Assert.Equal(270, MyFunction.Angle360(new Vector3(0, -1, 7)), 3);
		Assert.Equal(90, MyFunction.Angle360(new Vector3(0, 1, 0)), 3);
		// Distance ignores z: from (0,0,10) to (3,4,-2) the x and y differences 3 and 4 give 5.
		Assert.Equal(5, MyFunction.Distance(new Vector3(0, 0, 10), new Vector3(3, 4, -2)), 3);
		DateTime day = new DateTime(2020, 5, 4);
		// Consecutive days differ by 86400, the seconds in one day.
		Assert.Equal(86400, MyFunction.ConvertDateTimeInt(day) - MyFunction.ConvertDateTimeInt(day.AddDays(-1)));
		MyFunction.PrintActionTime(() => { });
		// PrintActionTime writes exactly one log line.
		Assert.Single(Logs);

		bool done = false;
		new GameObject().AddComponent<TimerManager>().StartCoroutine(MyFunction.DelayDo(() => done = true, 0.5f));
		// 0.4 s falls short of the 0.5 s delay, and the next 0.2 s crosses it.
		EngineHost.Run(0.4f);
		Assert.False(done);
		EngineHost.Run(0.2f);
		Assert.True(done);
	}

	[Fact]
	public void TimerKeepsAPendingKeyAndFiresOnce()
	{
		var fired = new List<string>();
		// A second timer under a pending key is dropped. Only "first" fires at 0.5 s, and "second"
		// never runs, even after another second.
		TimerManager.AddDelayTimer("k", 0.5f, a => fired.Add("first"));
		EngineHost.Run(0.3f);
		TimerManager.AddDelayTimer("k", 0.5f, a => fired.Add("second"));
		EngineHost.Run(0.3f);
		Assert.Equal(new[] { "first" }, fired);
		EngineHost.Run(1);
		Assert.Equal(new[] { "first" }, fired);
		// Destroy removes a timer that has not yet fired, so nothing is added.
		TimerManager.AddDelayTimer("k", 0.2f, a => fired.Add("again"));
		TimerManager.Destroy("k");
		EngineHost.Run(1);
		Assert.Single(fired);
	}

	[Fact]
	public void RepeatTimerStopsFromItsOwnHandler()
	{
		int count = 0;
		// Ticks at 0.5 and 1.0 s give 2 calls within 1.1 s. The third call destroys its own timer
		// from inside the handler, and no tick follows.
		TimerManager.AddTimerRepeat("r", 0.5f, a => { if (++count == 3) TimerManager.Destroy("r"); });
		EngineHost.Run(1.1f);
		Assert.Equal(2, count);
		EngineHost.Run(5);
		Assert.Equal(3, count);
	}

	[Fact]
	public void NamesAreDistinctAndThePlayerNameStays()
	{
		// For each name type, six requested names must all differ.
		for (int type = 1; type <= 3; type++)
			Assert.Equal(6, new HashSet<string>(NameCreater.GetName(6, type)).Count);
		string name = NameCreater.GetPlayerName();
		Assert.Equal(name, NameCreater.GetPlayerName());
		// Repeated calls return the same generated name without saving it to prefs.
		Assert.False(PlayerPrefs.HasKey("PlayerName"));
		NameCreater.SetPlayerName("Ann");
		Assert.Equal("Ann", NameCreater.GetPlayerName());
		// A listed word is found inside a longer text.
		Assert.True(NameCreater.CheckInSensitiveList("a Shit name"));
		Assert.False(NameCreater.CheckInSensitiveList("Ann"));
	}
}
