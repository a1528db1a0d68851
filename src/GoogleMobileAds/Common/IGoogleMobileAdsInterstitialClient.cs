using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This is the interface for the cross-platform Unity plugin to create
    // and control interstitial ads. Platform specific implementations of this
    // interface are expected. The functions are named to correspond to the actions
    // they take on the interstitial ad object.
    interface IGoogleMobileAdsInterstitialClient
    {
        // Creates an interstitial client.
        void CreateInterstitialAd(string adUnitId);

        // Sends a request to Google to load an ad into the interstitial.
        void LoadAd(AdRequest request);

        // Check whether an ad has been loaded.
        bool IsLoaded();

        // Displays the ad if an ad has been loaded into the interstitial.
        void ShowInterstitial();

        // Destroy the interstitial view and releases all resources associated to
        // it.
        void DestroyInterstitial();
    }
}
