/*
 * Shows or prefetches the game-over interstitial through Chartboost's static API. ShowAd displays
 * an ad that is already cached; when none is cached, it only starts a download and shows nothing
 * on that call. CacheAd prefetches ahead of time so a later ShowAd can display at once.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartboostAdController : MonoBehaviour {
    public static void ShowAd() {
        if (Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Debug.Log("ChartboostAdController::ShowAd() - Show Ad");
            Chartboost.showInterstitial(CBLocation.GameOver);
        }
        else
        {
            Debug.Log("ChartboostAdController::ShowAd() - Caching Chartboost Ad");
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }
    }
    public static void CacheAd()
    {
        if (!Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Debug.Log("ChartboostAdController::CacheAd() - Caching Chartboost Ad");
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }
    }
}
