/*
 * Shows an interstitial when the scene starts once the shared cooldown has expired, restarting the
 * cooldown first.
 */
using UnityEngine;

public class AdsTitle : MonoBehaviour
{
    void Start()
    {
        if (AdsInit.instance.adsCoolDown <= 0)
        {
            AdsInit.instance.ResetAdsCoolDown();
            AdsManager.ShowInterstitialAd();
        }
    }
}
