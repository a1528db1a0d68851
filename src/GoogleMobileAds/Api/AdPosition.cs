/*
 * The screen edge for a banner: Top is 0 and Bottom is 1.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enumeration of positions where ad views may be placed on the screen.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1
    }

}
