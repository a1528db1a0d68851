/*
 * Ad wrapper contract: it is set up with an ad id, loads and shows ads, and reports whether an ad
 * is loaded.
 */
using UnityEngine;

namespace Dratetix
{
  public interface IAdsControl
  {
    void initialize( string ad_id );
    void loadAds();
    void showAds();

    bool AdsLoaded{ get; }
  }
}
