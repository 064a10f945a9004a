/*
 * Wraps a native Android ad object for banner, interstitial and splash ads and turns its text
 * events back into C# callbacks. Init builds the object and sets up each ad kind whose key is
 * present. Each Show method stores the caller's Action<bool> in a field and asks the native side
 * to show. OnADCallBack then receives strings such as "Insert|onADClosed", answers the stored
 * callback once and clears it, so a later event for the same ad does nothing. Rewarded requests
 * are served by the splash ad, and a splash with no fill falls back to an interstitial through
 * TJSDKBase.Instance.
 */
using UnityEngine;
using MiniJSON;

namespace BelviNia.EvviTec.Ads
{
    public class VivoAds : AdsBase {
        
		/// <summary>
		/// Keys are positional. A missing or null key[0] logs an error and returns before any ad
		/// kind is set up. Keys 1 to 3 are optional, and each is skipped when absent or null. A new
		/// native object is created on every call, replacing the earlier one.
		/// </summary>
		public override void Init(params string[] key){
			jo = new AndroidJavaObject("com.vivo.ads.Main");
            if (key.Length > 0 && key[0] != null) {
                jo.Call("init", key[0]);
            } else {
                TJLogError("初始化错误");
                return;
            }
			if (key.Length > 1 && key[1] != null) {//key[1]为 banner
                jo.Call("initBanner", key[1],bannerPos,bannerWidth);
            }
			if(key.Length>2 && key[2] != null){//key[2] 为插屏
                jo.Call ("initInsert",key[2]);
			}
            if (key.Length > 3 && key[3] != null) {//key[3] 为开屏
				jo.Call("initSplash",key[3]);
                // Records that a splash ad was set up.
                hasSplash = true;
            }
		}

		public override void ShowBanner (System.Action<bool> ac)
		{
            TJLog("展示Banner广告");
            // Showing again before an answer arrives replaces this callback, so the earlier caller
            // is never answered.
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
            TJLog("展示激励开屏广告");
            // The Splash events in OnADCallBack answer this callback: true on close, or the
            // interstitial fallback on no ad.
            incentCallBack = ac;
            jo.Call("showSplash");
		}

		public override bool IsBannerReady ()
		{
            TJLog("检测Banner状态");
            if(jo.Call<bool>("isBannerReady")){
                TJLog("Banner加载好啦");
                return true;
            }
            TJLog("Banner没加载好");
			return false;
		}

		public override bool IsInsertReady ()
		{
            TJLog("检测插屏状态");
            if(jo.Call<bool>("isInsertReady")){
                TJLog("插屏加载好啦");
                return true;
            }
            TJLog("插屏没加载好");
			return false;
		}

		/// <summary>
		/// The message is split on '|'. Field 0 names the ad kind, field 1 the event, and field 2
		/// is read only by the interstitial onNoAD log. A message with fewer than two fields throws
		/// on arr[1]. Kinds and events not listed are ignored.
		/// </summary>
		public override void OnADCallBack (string str){
            TJLog("广告回调: " + str);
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
                        // A banner counts as shown once it is exposed, so its callback gets true
                        // here rather than on close.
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
                        // Exposure only logs; the interstitial callback waits for onADClosed.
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
                            if(incentCallBack!=null){
                                incentCallBack(true);
                                incentCallBack = null;
                            }
                            break;
                        // The callback is copied before the field is cleared so it can be handed
                        // to the interstitial. If TJSDKBase reports one ready, that interstitial
                        // answers the caller; otherwise the caller gets false at once.
                        case "onNoAD":
                            if (incentCallBack != null) {
                                var action = incentCallBack;
                                if (TJSDKBase.Instance.IsInsertReady()) {
                                    TJSDKBase.Instance.ShowInsert(action);
								}else{
                                    incentCallBack(false);
								}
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
