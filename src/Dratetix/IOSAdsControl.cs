/*
 * Satisfies IAdsControl for iOS with empty methods. AdsLoaded returns loaded, which nothing in
 * this class sets, so it stays false. Start keeps the object alive across scene loads.
 */
using UnityEngine;

namespace Dratetix {
	/**
	 * The empty implementation for iOS ads control.
	 **/
	public class IOSAdsControl : SingletonBase<IOSAdsControl>, IAdsControl
	{
		/** Flag for initialzation. **/
		private bool initialized;
		/** Flag for ad loaded. **/
		private bool loaded;
		
		private int attempts;
		private int maxAttempts = 5;

		public void initialize(string ad_id)
		{
		}
		
		/**
		 * Used to load the ads.
		 **/
		public void loadAds()
		{
		}
		
		/** Show the ads if it's loaded. **/
		public void showAds()
		{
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
			GameObject.DontDestroyOnLoad(transform.gameObject);
		}
	}
}
