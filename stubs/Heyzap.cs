// Stand-in for the Heyzap ad SDK (an ad service, not rebuilt): a fetched ad is at once available,
// and showing one tells its listener "show", then on the next frame the reward (incentivized) and "hide".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        /// <summary>
        /// Both arguments are ignored here, whereas the real SDK starts under the given publisher
        /// id.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
            started = true;
            Debug.Log("ads: started");
        }
    }

    internal class HZAd
    {
        internal string kind;
        internal bool available;
        internal Action<string, string> listener;

        internal HZAd(string kind) { this.kind = kind; }

        internal void Fetch() { available |= HeyzapAds.started; }

        internal void Show()
        {
            if (!available)
            {
                return;
            }
            available = false;
            Debug.Log("ads: " + kind + " shown");
            Tell("show");
            GameObject screen = new GameObject("HZAdScreen");
            UnityEngine.Object.DontDestroyOnLoad(screen);
            screen.AddComponent<HZAdScreen>().ad = this;
        }

        internal void Tell(string adState)
        {
            if (listener != null)
            {
                listener(adState, string.Empty);
            }
        }
    }

    /// <summary>The ad on screen; it closes on the next frame.</summary>
    internal class HZAdScreen : MonoBehaviour
    {
        internal HZAd ad;

        void Update()
        {
            if (ad.kind == "incentivized")
            {
                ad.Tell("incentivized_result_complete");
            }
            ad.Tell("hide");
            Destroy(gameObject);
        }
    }

    public static class HZVideoAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static HZAd ad = new HZAd("video");

        public static void Fetch() { ad.Fetch(); }

        public static bool IsAvailable() { return ad.available; }

        public static void Show() { ad.Show(); }

        public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = listener.Invoke; }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static HZAd ad = new HZAd("interstitial");
        static HashSet<string> chartboostLocations = new HashSet<string>();

        public static void Fetch() { ad.Fetch(); }

        public static bool IsAvailable() { return ad.available; }

        public static void Show() { ad.Show(); }

        public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = listener.Invoke; }

        public static void ChartboostFetchForLocation(string location)
        {
            if (HeyzapAds.started)
            {
                chartboostLocations.Add(location);
            }
        }

        public static bool ChartboostIsAvailableForLocation(string location) { return chartboostLocations.Contains(location); }

        public static void ChartboostShowForLocation(string location)
        {
            if (chartboostLocations.Remove(location))
            {
                Debug.Log("ads: chartboost interstitial shown at " + location);
            }
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static HZAd ad = new HZAd("incentivized");

        public static void Fetch() { ad.Fetch(); }

        public static bool IsAvailable() { return ad.available; }

        public static void Show() { ad.Show(); }

        public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = listener.Invoke; }
    }
}
