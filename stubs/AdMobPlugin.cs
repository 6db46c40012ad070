// Stand-in for the AdMob plug-in, an ad service that is not rebuilt here: each call writes a line, and as
// there is no ad network, no ad ever loads.
using System;
using UnityEngine;

public class AdMobPlugin : MonoBehaviour {
	public enum AdSize { SMART_BANNER }

	/// <summary>Never raised: no interstitial loads.</summary>
	public static event Action InterstitialLoaded;

	public void CreateBanner(string adUnitId, AdSize adSize, bool isTopPosition, string interstitialId, bool isTestDevice) {
		Engine.Say("banner made: " + adSize);
	}

	public void RequestAd() { Engine.Say("ad requested: no ad network"); }
	public void ShowBanner() { Engine.Say("banner shown"); }
	public void ShowInterstitial() { Engine.Say("interstitial asked: none loaded"); }
}
