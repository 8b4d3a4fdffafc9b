// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): AdFailedToLoadEventArgs, the OnAdFailedToLoad argument.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
