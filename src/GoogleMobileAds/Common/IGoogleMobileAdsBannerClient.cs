using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This is the interface for the cross-platform Unity plugin to create and
    // control banner ads. Platform specific implementations of this interface are
    // expected. The functions are named to correspond to the actions they take
    // on the banner ad object.
    interface IGoogleMobileAdsBannerClient
    {
        // Creates a Banner client using the specified adSize, positioned in the
        // position specified on the screen.
        void CreateBannerView(string adUnitId, AdSize adSize,
                              AdPosition position);

        // Loads the specified AdRequest.
        void LoadAd(AdRequest request);

        // Shows the banner view on the screen.
        void ShowBannerView();

        // Hides the banner view from the screen.
        void HideBannerView();

        // Destroys the banner view and releases all native resources.
        void DestroyBannerView();
    }
}
