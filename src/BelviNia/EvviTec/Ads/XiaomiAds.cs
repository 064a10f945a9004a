/*
 * Gives another native object the same banner, interstitial and splash handling as the other ad
 * classes here, after first passing it receiver names through setCallBack. Init sets up each ad
 * kind whose positional key is present. Show methods store an Action<bool> and call the native
 * side, and OnADCallBack answers and clears the stored callback from "Kind|event" messages.
 * Rewarded requests are served by the splash ad, which answers true as soon as it is exposed. If
 * no splash arrives, an interstitial that TJSDKBase.Instance reports ready takes over.
 */
using UnityEngine;

using MiniJSON;

namespace BelviNia.EvviTec.Ads
{
	public class XiaomiAds : AdsBase {
		
		public XiaomiAds ()
		{
		}

		/// <summary>
		/// The native object and receiver names are set up only on the first call, while init and
		/// the optional ad kinds run on every call. A missing or null key[0] logs an error and
		/// skips keys 1 to 3.
		/// </summary>
		public override void Init(params string[] key){
			if (jo == null) {
				jo = new AndroidJavaObject ("com.mi.ads.Main");
				jo.Call ("setCallBack", "TJSDK", "OnADReciever");
			}
			if (key.Length > 0 && key[0] != null) {
                jo.Call("init", key[0]);
			}else{
                TJLogError("初始化错误");
                return;
			}

			if (key.Length > 1 && key[1] != null) {//key[1]为 banner
                jo.Call("initBanner", key[1], bannerPos, bannerWidth);
			}
			if(key.Length>2 && key[2] != null){//key[2] 为插屏
                jo.Call ("initInsert",key[2]);
			}
			if (key.Length > 3 && key[3] != null) {//key[3] 为开屏
                jo.Call("initSplash",key[3]);
                hasSplash = true;
			}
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
            TJLog("展示激励插屏广告");
            incentCallBack = ac;
            jo.Call("showSplash");
		}

		/// <summary>
		/// Always reports ready without asking the native side, so a banner request is always
		/// attempted.
		/// </summary>
		public override bool IsBannerReady ()
		{
			TJLog("检测Banner状态");
			bool result = true;
			TJLog(result?"Banner加载好啦":"Banner没加载好");
			return result;
		}

		public override bool IsInsertReady ()
		{
            TJLog("检测插频状态");
            if(jo.Call<bool>("isInsertReady")){
                TJLog("插屏加载好啦");
                return true;
            }
            TJLog("插屏没加载好");
			return false;
		}

		/// <summary>
		/// Ready means only that a splash key was given in Init, not that an ad has loaded.
		/// </summary>
		public override bool IsIncentReady ()
		{
			TJLog("检测激励开屏状态");
            bool r = hasSplash;
            TJLog(r?"激励开屏已加载":"激励开屏没加载好");
			return r;
		}

        public override void OnADCallBack (string str){
            TJLog("广告回调: " + str);
            // Fields after splitting on '|' are kind and event. For interstitial and splash onNoAD
            // a detail is also read as arr[2], so those messages need three fields.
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
                        // The interstitial callback gets true only when the ad is closed; a
                        // failure gives false through onNoAD.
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
						case "onADReceive":
							TJLog("已收到激励开屏广告");							
						break;
						// The callback is copied before the field is cleared. An interstitial that
						// TJSDKBase.Instance reports ready receives it; otherwise the caller gets
						// false.
						case "onNoAD":
							TJLog("无激励开屏广告:" + arr[2]);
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
                        // The interstitial waits for close, but the splash reward is granted on
                        // exposure.
                        case "onADExposure":
                            TJLog("曝光激励开屏广告");
                            if (incentCallBack != null) {
                                incentCallBack(true);
                                incentCallBack = null;
							}
						break;
					}
				break;
                default:
                    break;
            }
        }
	}
}
