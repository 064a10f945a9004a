/*
 * Drives a native ad object held in a static field, so all instances share it, and calls its
 * static methods for banner, interstitial and splash. Init sets up each kind by key position, Show
 * methods store an Action<bool>, and OnADCallBack answers it from "Kind|event" messages. The ready
 * checks always report true without asking the native side. Rewarded requests go to the splash ad.
 * Video messages are also handled: onADIncentived grants the reward, and no fill falls back to
 * splash or interstitial.
 */
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
	public class YumiAds : AdsBase {
		
		/// <summary>
		/// Created on the first Init and reused afterwards by every instance.
		/// </summary>
		static AndroidJavaObject jc = null;

		public YumiAds ()
		{
		}

		/// <summary>
		/// Keys are positional and have no null checks: key[0] is banner, key[1] interstitial,
		/// key[2] splash. A shorter array skips the later kinds, and an empty one sets up nothing.
		/// </summary>
		public override void Init(params string[] key){
			if (jc == null) {
				jc = new AndroidJavaObject ("com.yumi.Main");
			}
			if (key.Length >= 1) {
				jc.CallStatic ("initBanner", key [0], bannerPos);
			}
			if (key.Length >= 2) {
				jc.CallStatic ("initInsert", key [1]);
			}
			if (key.Length >= 3) {
				jc.CallStatic ("initSplash", key [2]);
                hasSplash = true;
			}
		}

		public override void ShowBanner (System.Action<bool> ac)
		{
			bannerCallBack = ac;
			jc.CallStatic ("showBanner");
		}

		public override void CloseBanner ()
		{
			jc.CallStatic ("closeBanner");
		}

		public override void ShowInsert (System.Action<bool> ac)
		{
			TJLog("调用播放插屏广告");
			insertCallBack = ac;
			jc.CallStatic ("showInsert");
		}

		public override void ShowIncent (System.Action<bool> ac)
		{
			TJLog("调用播放激励开屏广告");
			incentCallBack = ac;
			jc.CallStatic ("showSplash");
		}

		public override bool IsBannerReady ()
		{
			TJLog ("检测Banner状态");
			TJLog ("Banner加载好啦");
			return true;
		}

		public override bool IsInsertReady ()
		{
			TJLog ("检测插屏状态");
			TJLog ("插屏加载好啦");
			return true;
		}



		/// <summary>
		/// Always true, so a rewarded request is always sent to the splash.
		/// </summary>
		public override bool IsIncentReady ()
		{
			TJLog ("检测开屏状态");
			TJLog ("开屏加载好啦");
			return true;
		}

		public override void OnADCallBack (string str)
		{
			TJLog ("广告回调: " + str);
			// Fields after splitting on '|' are kind and event; interstitial and video onNoAD also
			// read a detail in arr[2].
			string[] arr = str.Split ('|');

			switch (arr [0]) {
			case "Banner":
				switch (arr [1]) {

				case "onADReceive":
					TJLog ("接收到Banner广告");
					break;
				case "onNoAD":
					TJLog ("无Banner广告");
					if (bannerCallBack != null) {
						bannerCallBack (false);
						bannerCallBack = null;
					}
					break;
				case "onADExposure":
					TJLog ("曝光Banner广告");
					if (bannerCallBack != null) {
						bannerCallBack (true);
						bannerCallBack = null;
					}
					break;
				default:
					break;
				}
				break;

			case "Insert":
				switch (arr [1]) {
				case "onADReceive":
					TJLog ("已收到插屏广告");
					break;
				case "onNoAD":
					TJLog ("无插屏广告:" + arr [2]);
					if (insertCallBack != null) {
						insertCallBack (false);
						insertCallBack = null;
					}
					break;
				case "onADExposure":
					TJLog ("曝光插屏广告");
					break;
				case "onADClosed":
					TJLog ("关闭插屏广告");
					if (insertCallBack != null) {
						insertCallBack (true);
						insertCallBack = null;
					}
					break;
				default:
					break;
				}
				break;

			case "Splash":
				switch (arr [1]) {

				case "onADExposure":
					TJLog ("曝光开屏广告");
					break;

				case "onADClicked":
					TJLog ("点击开屏广告");
					break;

				case "onADClosed":
					TJLog ("关闭开屏广告");
					if (incentCallBack != null) {
						incentCallBack (true);
						incentCallBack = null;
					}
					break;
				// The callback is copied first so a ready interstitial can answer it after the
				// field is cleared; otherwise the caller gets false.
				case "onNoAD":
					if (incentCallBack != null) {
						var action = incentCallBack;
						if (TJSDKBase.Instance.IsInsertReady ()) {
							TJSDKBase.Instance.ShowInsert (action);
						} else {
							incentCallBack (false);
						}
						incentCallBack = null;
					}
					break;

				default:
					break;
				}
				break;

			case "Video":
				switch (arr [1]) {

				case "onADReceive":
					TJLog ("接收到视频广告");
					break;
				// Falls back to splash, then interstitial; incentCallBack stays stored only for the
				// splash, whose events answer it.
				case "onNoAD":
					TJLog ("请求视频广告失败:" + arr [2]);
					if (incentCallBack != null) {
						if (TJSDKBase.Instance.IsSplashReady ()) {
							TJSDKBase.Instance.ShowSplash (incentCallBack);
						} else if (TJSDKBase.Instance.IsInsertReady ()) {
							TJSDKBase.Instance.ShowInsert (incentCallBack);
							incentCallBack = null;
						} else {
							incentCallBack (false);
							incentCallBack = null;
						}
					}
					break;
				case "onADExposure":
					TJLog ("展示视频广告");
					break;
				case "onADClosed":
					TJLog ("关闭视频广告");
					break;
				case "onADClicked":
					TJLog ("点击视频广告");
					break;
				// The rewarded callback gets true only here; video close and exposure just log.
				case "onADIncentived":
					TJLog ("获得激励奖品");
					if (incentCallBack != null) {
						incentCallBack (true);
						incentCallBack = null;
					}
					break;
				default:
					break;
				}
				break;
			default:
				break;
			}
		}
    }
}
