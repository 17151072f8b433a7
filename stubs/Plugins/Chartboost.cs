// Stand-in for the ad network SDK (not rebuilt): showing an ad makes a view visible; it stays
// visible a few seconds, then closes, and a rewarded video reports itself watched to its listeners.
using System;
using System.Collections;
using UnityEngine;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public const float ShowSeconds = 3f;
		static bool visible;

		public static event Action RewardedVideoCompleted;

		public static void ShowInterstitial() { Show(false); }
		public static void ShowRewardedVideo() { Show(true); }
		public static bool IsImpressionVisible() { return visible; }

		internal static void Reset() {
			visible = false;
			RewardedVideoCompleted = null;
		}

		static void Show(bool rewarded) {
			if (visible) return;
			visible = true;
			Debug.Log("[Ad] " + (rewarded ? "rewarded video" : "interstitial") + " showing");
			PluginHost.Run(Close(rewarded));
		}

		static IEnumerator Close(bool rewarded) {
			float end = Time.realtimeSinceStartup + ShowSeconds;
			while (Time.realtimeSinceStartup < end) yield return null;
			visible = false;
			Debug.Log("[Ad] closed");
			if (rewarded && RewardedVideoCompleted != null) RewardedVideoCompleted();
		}
	}
}
