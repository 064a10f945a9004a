/*
 * All static calls work on one dictionary owned by a TimerManager component, which the Timers
 * getter creates on first use; that component's Update counts every timer down by Time.deltaTime.
 * A timer fires once its time is at or below 0.0001, so a delay of 0 fires on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 计时器：按名字管理延时与循环回调。一个名字对应一个未触发的计时器，再次添加同名的计时器会被忽略；
/// 循环计时器每隔 interval 触发，直到被 Destroy（在自己的回调里也可以）。
/// 由首次使用时创建的组件每帧驱动。
/// </summary>
public class TimerManager : MonoBehaviour
{
	public delegate void TimerManagerHandler(object[] args);

	class Timer
	{
		public float time;
		public float interval;
		public bool repeat;
		public TimerManagerHandler handler;
	}

	static TimerManager instance;
	Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

	static Dictionary<string, Timer> Timers
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("TimerManager").AddComponent<TimerManager>();
			}
			return instance.timers;
		}
	}

	public static void AddDelayTimer(string key, float delay, TimerManagerHandler handler)
	{
		Add(key, delay, false, handler);
	}

	public static void AddTimerRepeat(string key, float interval, TimerManagerHandler handler)
	{
		Add(key, interval, true, handler);
	}

	static void Add(string key, float time, bool repeat, TimerManagerHandler handler)
	{
		if (Timers.ContainsKey(key))
		{
			return;
		}
		Timers[key] = new Timer { time = time, interval = time, repeat = repeat, handler = handler };
	}

	public static void Destroy(string key)
	{
		Timers.Remove(key);
	}

	void Update()
	{
		// A copy of the keys is walked so that handlers can add or Destroy timers; a key removed
		// earlier in the same pass is skipped by TryGetValue.
		foreach (string key in new List<string>(timers.Keys))
		{
			Timer timer;
			if (!timers.TryGetValue(key, out timer))
			{
				continue;
			}
			timer.time -= Time.deltaTime;
			if (timer.time > 0.0001f)
			{
				continue;
			}
			if (timer.repeat)
			{
				// Adding the interval keeps the overshoot: with interval 1 and frames of 0.6, time
				// goes 1, 0.4, -0.2 (fires), 0.8. A timer fires at most once per frame.
				timer.time += timer.interval;
			}
			else
			{
				// A one-shot timer is removed before its handler runs, so the handler can add the
				// same key again.
				timers.Remove(key);
			}
			timer.handler(new object[0]);
		}
	}
}
