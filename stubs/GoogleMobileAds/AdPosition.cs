// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdPosition (only Top is used).
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }
}
