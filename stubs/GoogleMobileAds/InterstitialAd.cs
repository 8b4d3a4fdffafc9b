// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): InterstitialAd. A load
// answers on the next frame (OnAdLoaded); Show plays the loaded ad at once: opening, closed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            MobileAds.NextFrame(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // An interstitial plays once; the next one needs a new load.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("GoogleMobileAds: interstitial shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        // Releases the ad; a destroyed one is not shown.
        public void Destroy()
        {
            loaded = false;
        }
    }
}
