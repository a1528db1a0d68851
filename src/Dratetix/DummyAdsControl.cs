/*
 * Satisfies IAdsControl with no effect: every call does nothing and AdsLoaded is always false, so
 * callers never see an ad ready.
 */
namespace Dratetix {
	/**
	 * The dummy implementation of the ads control.
	 **/
	public class DummyAdsControl : SingletonBase<DummyAdsControl>, IAdsControl
	{
		/** \see IAdsControl#initialize(string) **/
		public void initialize(string ad_id)
		{
		}
		
		/** \see IAdsControl#loadAds() **/
		public void loadAds()
		{
		}
		
		/** \see IAdsControl#showAds() **/
		public void showAds()
		{
		}
		
		/** \see IAdsControl#AdsLoaded **/
		public bool AdsLoaded
		{
			get
			{
				return false;
			}
		}
	}
}
