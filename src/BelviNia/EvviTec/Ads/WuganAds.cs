/*
 * Starts a native object once, guarded by jo being null. It then registers an analytics session
 * with a key read from the native side, and after 1800 seconds sends init again and logs a reinit
 * event.
 */
using UnityEngine;
using System.Collections;
using BelviNia.EvviTec.Analyze;

namespace BelviNia.EvviTec.Ads
{
	public class WuganAds : AdsBase {

		AnalyzeReyun reyun;

		public WuganAds ()
		{
		}

		public override void Init(params string[] key){

			if (jo == null) {
				jo = new AndroidJavaObject ("com.wugan.Main");
				jo.Call ("init");
				TJSDKBase.Instance.StartCoroutine (WaitForCheck ());

				reyun = new AnalyzeReyun ();
				
				string reyunKey = string.Empty;
				try {
					reyunKey = jo.Call<string> ("getReyunKey");
				} catch {
					reyunKey = "YOUR_REYUN_APP_KEY";
				} finally {
					reyun.Init (new string[]{ reyunKey, "vivo" });
				}

				reyun.Register ();
				reyun.Login ();
				reyun.Event ("Wugan Init");
			}
		}

		IEnumerator WaitForCheck(){
			yield return new WaitForSeconds (1800f);
			jo.Call ("init");
			reyun.Event ("Wugan Reinit");
		}

	}
}
