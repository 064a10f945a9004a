using System;
using UnityEngine;

namespace BelviNia.EvviTec.Ads
{
	/// <summary>
	/// Base of the ad adapters. An ad type that an adapter does not override is one it does not
	/// serve: it is never ready, and showing it answers the caller false.
	/// </summary>
	public class AdsBase {

		protected AndroidJavaObject jo;
		/// <summary>
		/// Banner position and width, set before Init.
		/// </summary>
		public int bannerPos;
		public int bannerWidth;
		protected bool hasSplash;
		protected bool hasInit;
		protected string[] mKey;

		protected Action<bool> bannerCallBack;
		protected Action<bool> insertCallBack;
		protected Action<bool> incentCallBack;
		protected Action<bool> splashCallBack;

		public virtual void Init(params string[] key){
		}

		public virtual void ShowBanner (Action<bool> ac)
		{
			Answer(ac);
		}

		public virtual void CloseBanner ()
		{
		}

		public virtual void ShowInsert (Action<bool> ac)
		{
			Answer(ac);
		}

		public virtual void ShowIncent (Action<bool> ac)
		{
			Answer(ac);
		}

		public virtual void ShowSplash (Action<bool> ac)
		{
			Answer(ac);
		}

		public virtual bool IsBannerReady ()
		{
			return false;
		}

		public virtual bool IsInsertReady ()
		{
			return false;
		}

		public virtual bool IsIncentReady ()
		{
			return false;
		}

		public virtual bool IsSplashReady ()
		{
			return false;
		}

		public virtual void LoadIncent ()
		{
		}

		/// <summary>
		/// Native messages, "Type|event[|detail]".
		/// </summary>
		public virtual void OnADCallBack (string str){
		}

		void Answer (Action<bool> ac)
		{
			if (ac != null) {
				ac (false);
			}
		}

		protected void TJLog (string msg)
		{
			Debug.Log (GetType ().Name + ": " + msg);
		}

		protected void TJLogError (string msg)
		{
			Debug.LogError (GetType ().Name + ": " + msg);
		}
	}
}
