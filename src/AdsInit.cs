/*
 * Persistent singleton that starts the ad SDK and counts an ad cooldown down each frame. Other
 * scripts read adsCoolDown and call ResetAdsCoolDown after they show an ad.
 */
using UnityEngine;

public class AdsInit : MonoBehaviour
{

    public static AdsInit instance;

    [HideInInspector]
    public bool adShowed;
    [HideInInspector]
    public float adsCoolDown;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        AdsManager.Start();
        GameData.ResetAdsCooldown();
        adsCoolDown = GameData.GetAdsCooldown();
    }

    void Update()
    {
        adsCoolDown -= Time.deltaTime;
        // Nothing in this class clears adShowed, so this block shows at most one interstitial per
        // app session, as soon as one is loaded.
        if (!adShowed)
        {
            if(AdsManager.IsInterstitialAdAvailable())
            {
                adShowed = true;
                ResetAdsCoolDown();
                AdsManager.ShowInterstitialAd();
            }
        }
    }

    public void ResetAdsCoolDown()
    {
        GameData.ResetAdsCooldown();
        adsCoolDown = GameData.GetAdsCooldown();
    }

}
