// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): Reward, the OnAdRewarded argument.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
