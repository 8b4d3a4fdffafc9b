// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api): the hidden object whose
// coroutines deliver the ad events a frame after the request, as the plug-in's callbacks arrive later.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal class AdsFrameRunner : MonoBehaviour
    {
        internal IEnumerator After(int frame, float time, Action done)
        {
            while (Time.frameCount <= frame || Time.time < time)
            {
                yield return null;
            }
            done();
        }
    }
}
