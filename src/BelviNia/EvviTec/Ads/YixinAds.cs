/*
 * Wraps a native ad object for banner, interstitial, rewarded video and splash, gated by an
 * ad-location state read from TJSDKBase.Instance. Native setup happens only while that state is
 * Default or Open. While it is UnInit, Init retries once a second through WaitForCheck, and under
 * Close it does nothing. The ready checks also call CheckState, so they report false outside
 * Default and Open and can trigger the deferred setup. Show methods store an Action<bool> that
 * OnADCallBack answers from "Kind|event" messages. A rewarded video with no fill falls back to
 * splash, then interstitial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using BelviNia.TJIOS;

namespace BelviNia.EvviTec.Ads
{
	public class YixinAds : AdsBase {
		public YixinAds ()
		{
		}

		public override void Init(params string[] key){
            // mKey keeps the keys so WaitForCheck and CheckState can repeat the call later. Once
            // hasInit is set, a later Init reaches the native calls directly and sends init again.
            mKey = key;
            // A first Init under Default or Open is run once more by CheckState; that nested call
            // does the native calls, so this one stops after the check.
            bool nested = !hasInit;
            if (!CheckState())
            {
                // Only the UnInit state schedules a retry; under Close the keys are kept but
                // nothing is set up.
                if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
                    TJSDKBase.Instance.StartCoroutine(WaitForCheck());
                return;
            }
            if (nested)
                return;
            hasInit = true;
			if (jo == null) {
				jo = new AndroidJavaObject ("com.tjyx.dynamic.Main");
				jo.Call ("initLoad");
				jo.Call ("setCallBack", "TJSDK", "OnADReciever");
			}
			// Three keys are passed to init; banner, interstitial and rewarded setup take no keys
			// of their own.
			if (key.Length > 0 && key[0] != null) {
				jo.Call ("init", key [0], key [1], key [2]);
				jo.Call ("initBanner", bannerPos, bannerWidth);
				jo.Call ("initInsert");
				jo.Call ("initIncent");
                hasSplash = true;
			} else {
				TJLogError("初始化错误");
				return;
			}
            hasSplash = true;
		}

        /// <summary>
        /// Waits one second while the state is UnInit, then repeats Init with the saved keys. If
        /// the state is still UnInit, that Init starts another wait, so the check repeats every
        /// second until the state changes.
        /// </summary>
        IEnumerator WaitForCheck()
        {
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
            {
                yield return new WaitForSeconds(1f);
            }
            Init(mKey);
        }

        /// <summary>
        /// Returns true only for Default or Open, running the first Init there if none has happened
        /// yet. hasInit is set before that nested Init so it does not recurse again. UnInit, Close
        /// and any other state give false.
        /// </summary>
        bool CheckState()
        {
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Default || TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
            {
                if (!hasInit)
                {
                    hasInit = true;
                    Init(mKey);
                }
                return true;
            }
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.UnInit)
            {
                TJLog("AdLoc UnInit");
                return false;
            }
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Close)
            {
                TJLog("AdLoc Close");
                return false;
            }
            return false;
        }

		public override void ShowBanner (System.Action<bool> ac)
		{
			TJLog("展示Banner广告");
			bannerCallBack = ac;
			jo.Call("showBanner");
		}

		public override void CloseBanner ()
		{
			TJLog("关闭Banner广告");
			jo.Call("closeBanner");
		}

		public override void ShowInsert (System.Action<bool> ac)
		{
			TJLog("展示插屏广告");
			insertCallBack = ac;
			jo.Call("showInsert");
		}

		public override void ShowIncent (System.Action<bool> ac)
		{
			TJLog("展示激励视频广告");
			incentCallBack = ac;
			jo.Call("showIncent");
		}

		/// <summary>
		/// The splash has its own callback field, separate from the rewarded video's, and the
		/// Splash events answer it.
		/// </summary>
		public override void ShowSplash (System.Action<bool> ac)
		{
			TJLog("展示激励开屏广告");
			splashCallBack = ac;
			jo.Call("showSplash");
		}

		/// <summary>
		/// Readiness here is only the ad-location state; the native banner is not asked.
		/// </summary>
		public override bool IsBannerReady ()
		{
			TJLog("检测Banner状态");
            if (CheckState())
            {
				TJLog("Banner加载好啦");
				return true;
			}
			TJLog("Banner没加载好");
			return false;
		}

		public override bool IsInsertReady ()
		{
			TJLog("检测插频状态");
            // The && stops before the native call when the state does not allow ads.
            if (CheckState() && jo.Call<bool>("isInsertReady")){
				TJLog("插屏加载好啦");
				return true;
			}
			TJLog("插屏没加载好");
			return false;
		}

		public override bool IsIncentReady ()
		{
			TJLog("检测激励视频状态");
            var r = CheckState() && jo.Call<bool>("isIncentReady");
			TJLog(r?"激励视频已加载":"激励视频没加载好");
			return r;
		}

		/// <summary>
		/// Splash readiness is the state check plus the hasSplash flag set in Init; the native side
		/// is not asked.
		/// </summary>
		public override bool IsSplashReady ()
		{
			TJLog("检测开屏状态");
            var r = CheckState() && hasSplash;
			TJLog(r?"开屏已加载":"开屏没加载好");
			return r;
		}

        public override void OnADCallBack (string str){
            TJLog("广告回调: " + str);
            // Fields after splitting on '|' are kind and event; interstitial onNoAD also reads a
            // detail in arr[2].
            string[] arr = str.Split('|');

            switch (arr[0])
            {
                case "Banner":
                    switch (arr[1]) {

                        case "onADReceive":
                            TJLog("接收到Banner广告");
                            break;
                        case "onNoAD":
                            TJLog("无Banner广告");
                            if (bannerCallBack != null) {
                                bannerCallBack(false);
                                bannerCallBack = null;
                            }
                            break;
                        case "onADExposure":
                            TJLog("曝光Banner广告");
                            if (bannerCallBack != null) {
                                bannerCallBack(true);
                                bannerCallBack = null;
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                case "Insert":
                    switch (arr[1]) {
                        case "onADReceive":
                            TJLog("已收到插屏广告");
                            break;
                        case "onNoAD":
                            TJLog("无插屏广告:" + arr[2]);
                            if (insertCallBack != null) {
                                insertCallBack(false);
                                insertCallBack = null;
                            }
                            break;
                        case "onADExposure":
                            TJLog("曝光插屏广告");
                            break;
                        case "onADClosed":
                            TJLog("关闭插屏广告");
                            if (insertCallBack != null) {
                                insertCallBack(true);
                                insertCallBack = null;
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                case "Splash":
                    switch (arr[1]) {

                        case "onADExposure":
                            TJLog("曝光开屏广告");
                            break;

                        case "onADClicked":
                            TJLog("点击开屏广告");
                            break;

                        case "onADClosed":
                            TJLog("关闭开屏广告");
                            if(splashCallBack!=null){
                                splashCallBack(true);
                                splashCallBack = null;
                            }
                            break;
                        // The splash callback is copied before it is cleared. An interstitial that
                        // TJSDKBase.Instance reports ready answers the caller instead; otherwise
                        // the caller gets false.
                        case "onNoAD":
                            if (splashCallBack != null) {
                                var action = splashCallBack;
                                if (TJSDKBase.Instance.IsInsertReady()) {
                                    TJSDKBase.Instance.ShowInsert(action);
								}else{
                                    splashCallBack(false);
								}
                                splashCallBack = null;
							}
                            break;

                        default:
                            break;
					}
					break;
				case "Incent":
				switch (arr[1]) {

					case "onADReceive":
						TJLog("收到激励视频");
						break;

					case "onADExposure":
						TJLog("曝光激励视频");

						break;

					// With no video, the stored callback goes first to a ready splash, then to a
					// ready interstitial, and otherwise is answered false. In every branch the
					// field ends null, so later Incent events for this request are ignored.
					case "onNoAD":
						TJLog("无激励视频");
						if(incentCallBack!=null){
							var action = incentCallBack;
                            if (TJSDKBase.Instance.IsSplashReady()) {
                                TJSDKBase.Instance.ShowSplash(action);
							}else if(TJSDKBase.Instance.IsInsertReady()){
								TJSDKBase.Instance.ShowInsert(action);
							}else{
								incentCallBack(false);
								incentCallBack = null;
							}
							incentCallBack = null;
						}
						break;                                  

					// Only a completed video answers true; onADIncomplete answers false and
					// onADClosed only logs.
					case "onADComplete":
						TJLog("激励视频完成");
						if(incentCallBack!=null){
							incentCallBack(true);
							incentCallBack = null;
						}

						break;

					case "onADIncomplete":
						TJLog("激励视频未完成");
						if(incentCallBack!=null){
							incentCallBack(false);
							incentCallBack = null;
						}
						break;

					case "onADClicked":
						TJLog("点击激励视频");
						break;

					case "onADClosed":
						TJLog("关闭激励视频");
						break;                                 
						default:
						TJLog("其它激励视频回调：" + arr[1]);
						break;
				}
				break;
				default:
				break;
            }
        }
	}
}
