/*
 * Drives each ad adapter as its native SDK would. Each test calls Init with ids, asks for a show
 * with a callback, then feeds OnADCallBack strings of the form "Placement|event[|detail]". It
 * checks the native calls written to the log and the bool answers the adapter hands back, in
 * order. EngineHost.Run advances simulated seconds for adapters that wait before initialising or
 * re-initialise later.
 */
using System.Collections.Generic;
using BelviNia.EvviTec.Ads;
using BelviNia.TJIOS;
using UnityEngine;
using Xunit;

/// <summary>The adapters, called as the vendor SDK would: Init, a show, and the native answers.</summary>
public class AdsTests : EngineTest
{
	/// <summary>
	/// Every answer from an adapter is appended here. Comparing the whole list checks both the
	/// value and that each show was answered exactly once.
	/// </summary>
	readonly List<bool> answers = new List<bool>();
	void Answer(bool ok) { answers.Add(ok); }

	[Fact]
	public void VivoServesRewardThroughSplashAndAnswersOnce()
	{
		var ads = new VivoAds();
		ads.Init("app", "banner", "insert", "splash");
		Assert.True(Logged("com.vivo.ads.Main.init(app)") && Logged("initBanner(banner, 0, 0)") && Logged("initSplash(splash)"));
		ads.ShowIncent(Answer);
		Assert.True(Logged("com.vivo.ads.Main.showSplash()"));
		// The second close arrives after the answer was already given, so the list still holds a
		// single true.
		ads.OnADCallBack("Splash|onADClosed");
		ads.OnADCallBack("Splash|onADClosed");
		Assert.Equal(new[] { true }, answers);
		ads.ShowIncent(Answer);
		// onNoAD on the splash answers false, so a reward show with nothing to serve fails instead
		// of staying pending.
		ads.OnADCallBack("Splash|onNoAD");
		Assert.Equal(new[] { true, false }, answers);
		Assert.False(ads.IsSplashReady());
	}

	[Fact]
	public void VivoWithoutAppIdInitialisesNothing()
	{
		// Init without ids is expected to log an error and never reach the native init call.
		new VivoAds().Init();
		Assert.True(Logged("VivoAds: 初始化错误"));
		Assert.False(Logged(".init("));
	}

	[Fact]
	public void VungleRewardsOnlyACompletedVideo()
	{
		var ads = new VungleAds();
		ads.Init("a", "b");
		Assert.True(Logged("com.vungle.Main.init(a, b)"));
		Assert.False(ads.IsIncentReady());
		ads.ShowIncent(Answer);
		// onADIncomplete answers false at once. The complete that follows finds no pending show
		// and adds nothing.
		ads.OnADCallBack("Incent|onADIncomplete");
		ads.OnADCallBack("Incent|onADComplete");
		Assert.Equal(new[] { false }, answers);
		// ShowInsert answers false immediately, with no callback needed.
		ads.ShowInsert(Answer);
		Assert.Equal(new[] { false, false }, answers);
	}

	[Fact]
	public void WuganStartsOnceAndLogsAnalytics()
	{
		var ads = new WuganAds();
		ads.Init();
		// The second Init is ignored, so the native init call appears only once in the log.
		ads.Init();
		Assert.Single(Logs.FindAll(l => l.Contains("com.wugan.Main.init()")));
		Assert.True(Logged("com.wugan.Main.getReyunKey()") && Logged("AnalyzeReyun.Event Wugan Init"));
		// 1800 simulated seconds give the adapter time to re-initialise and log its reinit event.
		EngineHost.Run(1800);
		Assert.True(Logged("AnalyzeReyun.Event Wugan Reinit"));
	}

	[Fact]
	public void XiaomiRewardsOnSplashExposure()
	{
		var ads = new XiaomiAds();
		ads.Init("app", null, "insert", "splash");
		Assert.True(Logged("setCallBack(TJSDK, OnADReciever)") && Logged("initInsert(insert)"));
		Assert.False(Logged("initBanner"));
		// No video id is given, yet a reward is ready, because exposure of the splash counts as
		// the reward.
		Assert.True(ads.IsIncentReady());
		ads.ShowIncent(Answer);
		ads.OnADCallBack("Splash|onADExposure");
		ads.ShowIncent(Answer);
		// Two onNoAD callbacks for one show still yield a single false.
		ads.OnADCallBack("Splash|onNoAD|none");
		ads.OnADCallBack("Splash|onNoAD|none");
		Assert.Equal(new[] { true, false }, answers);
	}

	[Fact]
	public void YixinWaitsForTheAdLocationAndFallsBack()
	{
		// In the UnInit location state, Init must defer and make no native call until the state
		// changes.
		TJSDKBase.Instance.AdLocState = AdLocation.AdLocState.UnInit;
		var ads = new YixinAds();
		ads.Init("a", "b", "c");
		Assert.True(Logged("AdLoc UnInit"));
		Assert.False(Logged("init(a, b, c)"));
		TJSDKBase.Instance.AdLocState = AdLocation.AdLocState.Default;
		// With the state now Default, 1.5 s lets the deferred init run once with the stored ids.
		EngineHost.Run(1.5f);
		Assert.True(Logged("com.tjyx.dynamic.Main.init(a, b, c)"));
		Assert.Single(Logs, l => l.Contains("initIncent()"));
		Assert.True(ads.IsSplashReady());
		ads.ShowIncent(Answer);
		Assert.True(Logged("showIncent()"));
		// onNoAD answers false, and the later onADComplete has no pending show to answer.
		ads.OnADCallBack("Incent|onNoAD");
		ads.OnADCallBack("Incent|onADComplete");
		Assert.Equal(new[] { false }, answers);
		ads.ShowSplash(Answer);
		ads.OnADCallBack("Splash|onADClosed");
		Assert.Equal(new[] { false, true }, answers);
	}

	[Fact]
	public void YixinClosedLocationServesNothing()
	{
		// In the Close location state, nothing reports ready and no native call is made at all.
		TJSDKBase.Instance.AdLocState = AdLocation.AdLocState.Close;
		var ads = new YixinAds();
		ads.Init("a", "b", "c");
		Assert.True(Logged("AdLoc Close"));
		Assert.False(ads.IsBannerReady());
		Assert.False(Logged("com.tjyx"));
	}

	[Fact]
	public void YumiRewardsOnIncentiveAndFallsBackWithoutAds()
	{
		var ads = new YumiAds();
		ads.Init("banner", "insert", "splash");
		Assert.True(Logged("com.yumi.Main.initBanner(banner, 0)") && Logged("initSplash(splash)"));
		ads.ShowIncent(Answer);
		Assert.True(Logged("com.yumi.Main.showSplash()"));
		// onADIncentived answers true even though the show went to the splash. After the later
		// onNoAD, a stray onADIncentived adds nothing.
		ads.OnADCallBack("Video|onADIncentived");
		ads.ShowIncent(Answer);
		ads.OnADCallBack("Video|onNoAD|none");
		ads.OnADCallBack("Video|onADIncentived");
		Assert.Equal(new[] { true, false }, answers);
	}
}
