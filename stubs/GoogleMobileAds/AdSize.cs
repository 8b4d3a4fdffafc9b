// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdSize (only Banner is used).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();

        AdSize() { }
    }
}
