// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): RewardBasedVideoAd, the
// rewarded video singleton. A load answers on the next frame (OnAdLoaded); Show plays the loaded
// video at once: opening, started, rewarded,
// closed. The reward carries nothing (the game's energy comes from its own server).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        // A new world (Engine.Reset) is a new app: its singleton starts again, without handlers.
        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = null;
        }

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public void LoadAd(AdRequest request, string adUnitId)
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

        // A video plays once; the next one needs a new load.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("GoogleMobileAds: rewarded video shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = string.Empty, Amount = 0 });
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
