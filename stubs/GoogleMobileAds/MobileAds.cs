// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): MobileAds, here only the
// "next frame" on which a load completes.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Stand-in only: seconds before a load answers (0: on the next frame), as a slow ad network would.</summary>
        public static float LoadSeconds;

        static AdsFrameRunner runner;

        // Runs done on a later frame than the current one, as the plug-in answers a load.
        internal static void NextFrame(Action done)
        {
            // the object, not the component: a world reset (Engine.Reset) destroys the objects
            if (runner == null || runner.gameObject == null)
            {
                GameObject go = new GameObject("GoogleMobileAds");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<AdsFrameRunner>();
            }
            runner.StartCoroutine(runner.After(Time.frameCount, Time.time + LoadSeconds, done));
        }
    }
}
