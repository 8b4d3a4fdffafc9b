// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): BannerView. A load
// succeeds on the next frame; Show shows a loaded banner.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            MobileAds.NextFrame(() => { loaded = true; });
        }

        public void Show()
        {
            if (!loaded) return;
            Debug.Log("GoogleMobileAds: banner shown");
        }
    }
}
