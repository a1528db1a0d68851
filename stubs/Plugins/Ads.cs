// Stands in for the AdMob plug-in's Android controller: interstitials that load and "show" at once.
using UnityEngine;

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	private string interstitialUnitId;

	public void Init(string id)
	{
		Debug.Log("[Ads] started with " + id);
	}

	public void SetInterstisialsUnitID(string id)
	{
		interstitialUnitId = id;
	}

	public void LoadInterstitialAd()
	{
		Debug.Log("[Ads] loading interstitial " + interstitialUnitId);
		dispatchNextFrame("on_interstitial_ad_loaded");
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("[Ads] interstitial shown");
		dispatchNextFrame("on_interstitial_ad_opened");
	}
}
