/*
 * Wraps a native rewarded video object. Init sets it up, LoadIncent and IsIncentReady ask the
 * native side, ShowIncent stores the caller's callback, and OnADCallBack answers it from
 * "Incent|event" messages.
 */
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
	public class VungleAds : AdsBase {

		public VungleAds ()
		{
		}

		public override void Init(params string[] key){
			jo = new AndroidJavaObject("com.vungle.Main");
			// Both keys must be present and non-null; otherwise the object is created but init is
			// never sent.
			if (key.Length > 1 && key[0] != null && key[1] != null) {
				jo.Call ("init", key [0], key [1]); // 初始化SDK，须在激励视频出现前进行初始化
			}
		}

			
		public override void ShowIncent (System.Action<bool> ac)
		{
			TJLog("展示激励视频");
			incentCallBack = ac;
			jo.Call("show");
		}

		public override bool IsIncentReady ()
		{
			var r = jo.Call<bool>("isReady");
			TJLog(r?"激励视频已加载":"激励视频没加载好");
			return r;
		}


		public override void LoadIncent ()
		{
			TJLog("加载激励视频");
			jo.Call("load");
		}


		public override void OnADCallBack (string str){
			TJLog("广告回调: " + str);
			string[] arr = str.Split('|');

			switch (arr[0])
			{
			case "Incent":
				switch (arr[1]) {
				case "onADReceive":
					TJLog("收到激励视频广告");
					break;
				case "onNoAD":
					TJLog("无激励视频广告");
					if (incentCallBack != null) {
						incentCallBack(false);
						incentCallBack = null;
					}
					break;
				case "onADOpened":
					TJLog("打开激励视频广告");
					break;
				case "onADClicked":
					TJLog("点击激励视频广告");
					break;
				// Only a completed view answers true. onNoAD and onADIncomplete answer false, and
				// each answer clears the callback so it fires once.
				case "onADComplete":
					TJLog("完成激励视频广告");
					if (incentCallBack != null) {
						incentCallBack(true);
						incentCallBack = null;
					}
					break;
				case "onADIncomplete":
					TJLog("未完成激励视频广告");
					if (incentCallBack != null) {
						incentCallBack(false);
						incentCallBack = null;
					}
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
