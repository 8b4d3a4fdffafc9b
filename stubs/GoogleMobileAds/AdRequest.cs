// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdRequest and its Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
