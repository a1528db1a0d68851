/*
 * Gender for ad targeting: Unknown is 0, Male is 1 and Female is 2.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enum used to specify the gender.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
