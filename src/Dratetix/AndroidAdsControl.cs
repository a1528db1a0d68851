/*
 * Drives interstitial ads through the AdMob controller. initialize sets the unit id and hooks the
 * loaded, opened and failed callbacks once. loadAds requests an ad, and showAds shows one only
 * after a load has succeeded. Opening an ad clears loaded and starts loading the next one.
 */
using UnityEngine;

namespace Dratetix {
	/**
	 * The Android implementation for the ads logic.
	 **/
	public class AndroidAdsControl : SingletonBase<AndroidAdsControl>, IAdsControl
	{
		/** Flag for initialzation. **/
		private bool initialized;
		/** Flag for ad loaded. **/
		private bool loaded;
		
		private int attempts;
		private int maxAttempts = 5;

		public void initialize(string ad_id)
		{
			if (!initialized)
			{
				SA_Singleton<AndroidAdMobController>.instance.Init(ad_id);
				SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(ad_id);

				SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded",
					onAdLoaded);
				SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened",
					onAdOpened);
				SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_failed_loading",
					onLoadingFailed);
				
				initialized = true;
			}
		}

		/**
		 * Used to load the ads.
		 **/
		public void loadAds()
		{
			SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
		}

		/** Show the ads if it's loaded. **/
		public void showAds()
		{
			// Without a loaded ad this call does nothing.
			if (loaded)
				SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
		}
		
		/** Getter function for the loaded flag. **/
		public bool AdsLoaded
		{
			get
			{
				return loaded;
			}
		}
		
		/** MonoBehavior Start(). **/
		private void Start()
		{
			// This keeps the ads object alive across scene loads.
			GameObject.DontDestroyOnLoad(transform.gameObject);
		}
		
		/**
		 * Callback function for loading success.
		 **/
		private void onAdLoaded()
		{
			loaded = true;
			attempts = 0;
		}
		
		/**
		 * Callback function for loading failure.
		 **/
		private void onLoadingFailed()
		{
			attempts++;
			
			// After the fifth failure in a row, retries stop. Only a success resets attempts, so
			// later failures do not retry either until a load succeeds.
			if (attempts < maxAttempts)
			{
				loadAds();
			}
		}

		private void onAdOpened()
		{
			loaded = false;
			loadAds();
		}
	}
}
