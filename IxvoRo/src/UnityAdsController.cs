/*
 * At Start, initializes Unity Ads with the stored game id outside test mode. ShowAd shows the
 * default placement only when it is ready and otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour {
    private static string adUnitId = "YOUR_UNITY_ADS_GAME_ID";   // Reward Ad ID

	// Use this for initialization
	void Start () {
        Advertisement.Initialize(adUnitId, false);
    }

    public static void ShowAd() {
        if (Advertisement.isReady(null))
        {
            Advertisement.Show(null, null);
        }
        
    }
}
