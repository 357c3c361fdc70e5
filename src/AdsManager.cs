/*
 * Static wrapper over the Heyzap SDK that starts it once, fetches video and interstitial ads, and
 * shows them. Each fetch and show call is guarded by the started flag and a network check, and any
 * exception it raises is only logged. Start must run first, which AdsInit does; until then every
 * fetch and show call does nothing. A display listener pauses the music and player sounds while an
 * ad is on screen, then resumes them and refetches when the ad closes or fails. ShowVideoAd falls
 * back to an interstitial when no video is loaded.
 */
using Heyzap;
using UnityEngine;

public static class AdsManager
{
    /// <summary>
    /// Set only after the SDK starts while a network connection exists. If the device is offline at
    /// startup it stays false, and Start can be called again later.
    /// </summary>
    public static bool isStarted;
    /// <summary>
    /// The registered display callback is kept in a static field, so it stays referenced for as
    /// long as the class is loaded.
    /// </summary>
    static HZVideoAd.AdDisplayListener videoAdListener;

    public static void Start()
    {
        try
        {
            if (!isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
                isStarted = true;
                videoAdListener = (adState, adTag) => {
                    AdListener(adState, adTag);
                };
                HZVideoAd.SetDisplayListener(videoAdListener);
                // Requests a Chartboost interstitial for the "Default" location, the same location
                // ShowChartboostInterstitialAd checks.
                HZInterstitialAd.ChartboostFetchForLocation("Default");
                Fetch();
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("fail start ads : " + ex);
        }
    }

    private static void AdListener(string adState, string adTag)
    {
        // Works from the SDK's state strings: "show" and "audio_starting" pause audio, while
        // "hide", "audio_finished" and "failed" restore it; any other state is ignored.
        // PlayerSoundManager.instance may be null, hence the checks, but
        // MusicSoundManager.instance is used unchecked.
        if (adState.Equals("show") || adState.Equals("audio_starting"))
        {
            MusicSoundManager.instance.Pause();
            if(PlayerSoundManager.instance != null)
            {
                PlayerSoundManager.instance.Pause();
            }
        }
        else if (adState.Equals("hide") || adState.Equals("audio_finished") || adState.Equals("failed"))
        {
            MusicSoundManager.instance.Play();
            if (PlayerSoundManager.instance != null)
            {
                PlayerSoundManager.instance.Play();
            }
            // Refetches after each closed or failed ad so the next one can load.
            Fetch();
        }
    }

    public static void Fetch()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                HZVideoAd.Fetch();
                HZInterstitialAd.Fetch();
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("fail fetch ads : " + ex);
        }
    }

    public static void FetchIncentivizedAd()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                HZIncentivizedAd.Fetch();
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("fail fetch Incentivized Ad: " + ex);
        }
    }

    public static void ShowInterstitialAd()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (HZInterstitialAd.IsAvailable())
                {
                    HZInterstitialAd.Show();
                    // Requests the next interstitial right after one is shown.
                    Fetch();
                }
            }
        }

        catch (System.Exception ex)
        {
            Debug.Log("fail show intarstitial ad : " + ex);
        }
    }

    public static void ShowVideoAd()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (HZVideoAd.IsAvailable())
                {
                    HZVideoAd.Show();
                }
                else
                {
                    // When no video is loaded, an interstitial is shown instead if one is ready,
                    // and a new one is requested.
                    if (HZInterstitialAd.IsAvailable())
                    {
                        HZInterstitialAd.Show();
                        Fetch();
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("fail show video ad : " + ex);
        }
    }

    public static void ShowIncentivizedAd()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (HZIncentivizedAd.IsAvailable())
                {
                    HZIncentivizedAd.Show();
                    // Pauses the music and, if present, the player sounds as the incentivized ad
                    // starts; nothing in this method resumes them.
                    MusicSoundManager.instance.Pause();
                    if (PlayerSoundManager.instance != null)
                    {
                        PlayerSoundManager.instance.Pause();
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("fail show Incentivized ad : " + ex);
        }
    }


    public static void ShowChartboostInterstitialAd()
    {
        try
        {
            if (isStarted && Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (HZInterstitialAd.ChartboostIsAvailableForLocation("Default"))
                {
                    HZInterstitialAd.ChartboostShowForLocation("Default");
                }
            }
        }
        
        catch (System.Exception ex)
        {
            Debug.Log("fail show charboost intarstitial ad : " + ex);
        }
    }

    /// <summary>
    /// Unlike the other members, this has no started, network or exception guard. AdsInit polls it
    /// each frame after calling Start.
    /// </summary>
    public static bool IsInterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

}
