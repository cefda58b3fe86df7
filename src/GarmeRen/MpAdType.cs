/*
 * Ad categories whose names become URL path segments.
 */
namespace GarmeRen
{
    public enum MpAdType
    {
        banner,
        interstitial,
        bannericon
    }
}
