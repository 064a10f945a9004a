// Stand-in for the vendor SDK (ads, purchases, rating, analytics). Nothing here is rebuilt: no ad is
// ever loaded and billing always answers unpaid. A reward (TJAds.rewardReady) or an owned product
// (TJIap.owned) exists only where a test sets it. Not the vendor's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using BelviNia.Rate;
using BelviNia.TJIOS;
using VELMENEX.DevKit;
using VELMENEX.DM;

/// <summary>The SDK's component, on an object named TJSDK made on first use.</summary>
public class TJSDKBase : MonoBehaviour
{
	static TJSDKBase instance;
	public static TJSDKBase Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("TJSDK").AddComponent<TJSDKBase>();
			return instance;
		}
	}

	public AdLocation.AdLocState AdLocState = AdLocation.AdLocState.Default;
	public AdLocation.AdLocState GetAdLocState() { return AdLocState; }
	public bool IsInsertReady() { return false; }
	public bool IsSplashReady() { return false; }
	public void ShowInsert(Action<bool> ac) { ac(false); }
	public void ShowSplash(Action<bool> ac) { ac(false); }
	public void RateGame(RateApp.Channel channel) { Debug.Log("RateGame: " + channel); }
	public void ShowToast(string text) { Debug.Log("Toast: " + text); }
}

public static class TJApp
{
	public static string channel = "";
	public static void Quit() { Application.Quit(); }
}

public static class TJCfg
{
	public static bool adOpen = true;
}

public static class TJAds
{
	public enum Place { BOTTOM }
	public class Param
	{
		public Place place;
		public CallbackList cbi = new CallbackList();
		public bool extraAd = true;
	}

	/// <summary>Only a test sets this.</summary>
	public static bool rewardReady;
	public static bool RewardReady() { return rewardReady; }
	public static void ShowNormal(Param p = null) { Debug.Log("TJAds.ShowNormal"); }
	public static void ShowBanner(Param p) { Debug.Log("TJAds.ShowBanner " + p.place); }
	public static void ShowReward(Param p) { p.cbi.Raise(rewardReady ? EventType.发放奖励 : EventType.没有广告); }
}

public static class TJIap
{
	public class Param
	{
		public Product product;
		public CallbackList cbi = new CallbackList();
	}

	/// <summary>Only a test adds to this.</summary>
	public static List<Param> owned = new List<Param>();
	public static void Purchase(Param p) { p.cbi.Raise(EventType.不发奖励); }
	public static void QueryAll(Param p) { p.cbi.Raise(EventType.结束, new List<Param>(owned)); }
	public static void Consume(Param p) { Debug.Log("TJIap.Consume " + p.product.name); }
}

namespace TJ.DevKit
{
	public static class TJDK
	{
		public static GameObject GO { get { return TJSDKBase.Instance.gameObject; } }
	}
}

namespace VELMENEX.DevKit
{
	public enum EventType { 结束, 发放奖励, 没有广告, 不发奖励 }

	/// <summary>The callbacks a caller registers by event; the SDK raises one.</summary>
	public class CallbackList
	{
		Dictionary<EventType, Delegate> callbacks = new Dictionary<EventType, Delegate>();
		public void Add(EventType type, Action action) { callbacks[type] = action; }
		public void Add<T>(EventType type, Action<T> action) { callbacks[type] = action; }
		internal void Raise(EventType type, params object[] args)
		{
			Delegate d;
			if (callbacks.TryGetValue(type, out d)) d.DynamicInvoke(args);
		}
	}
}

namespace VELMENEX.DevKit.Anal
{
	/// <summary>The scripts import this namespace and call nothing in it.</summary>
	public static class Analytics { }
}

namespace VELMENEX.DM
{
	public class Product
	{
		public string name;
		public static Product _真土豪 = new Product { name = "真土豪" };
	}
}

namespace MiniJSON
{
	/// <summary>The scripts import this namespace and call nothing in it.</summary>
	public static class Json { }
}

namespace BelviNia.Rate
{
	public class RateApp
	{
		public enum Channel { taptap, haoyou, baidu, oppo, vivo, lenovo, xiaomi, qihoo, m4399, meizu, huawei, jiuyou }
	}
}

namespace BelviNia.TJIOS
{
	public class AdLocation
	{
		public enum AdLocState { UnInit, Default, Open, Close }
	}
}

namespace BelviNia.EvviTec.Analyze
{
	/// <summary>Analytics: each call is logged.</summary>
	public class AnalyzeReyun
	{
		public void Init(string[] keys) { Debug.Log("AnalyzeReyun.Init " + string.Join(", ", keys)); }
		public void Register() { Debug.Log("AnalyzeReyun.Register"); }
		public void Login() { Debug.Log("AnalyzeReyun.Login"); }
		public void Event(string name) { Debug.Log("AnalyzeReyun.Event " + name); }
	}
}
