// Stands in for the Google Mobile Ads plug-in's AdSize and AdRequest, named only by two unused interfaces in src/GoogleMobileAds/Common.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}
}
