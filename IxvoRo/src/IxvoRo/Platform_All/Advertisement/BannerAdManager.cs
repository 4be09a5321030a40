using UnityEngine;
using IxvoRo.Platform_All;
using GoogleMobileAds.Api;

namespace IxvoRo.Platform_All.Advertisement {
/// <summary>
/// Keeps one static bottom smart banner shared by every instance.
/// </summary>
public class BannerAdManager : MonoBehaviour {
    // Ad Banner Area
    private static string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

    /// <summary>
    /// Lets the first Show reuse the view made in Start instead of replacing it.
    /// </summary>
    private static bool m_bFirstCycle = true;
    private static BannerView m_bannerView = null;
    void Start() {
        if (m_bannerView == null)
        {
            m_bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        }
    }

    public static void Show()   // Show Ad Banner
    {
        if (m_bannerView == null)
        {
            m_bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        }
        GMDebug.Log("BannerAdManager::Show()");

        AdRequest request = new AdRequest.Builder().Build();
        // Every later Show destroys and recreates the view before loading, so each call shows a
        // fresh banner.
        if(!m_bFirstCycle) {
            m_bannerView.Destroy();
            m_bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        }
        m_bannerView.LoadAd(request);
        m_bFirstCycle = false;
    }

    public static void Destory()   //destroy Ad Banner
    {
        // Drops the destroyed view, so the next Show makes a new one.
        m_bannerView.Destroy();
        m_bannerView = null;
    }
    
    public static void Hide()   //Hide Ad Banner
    {
        // Hide and Unhide assume Start or Show has created the view; before that they throw.
        m_bannerView.Hide();
    }

    public static void Unhide()   //Un-Hide Ad Banner
    {
        m_bannerView.Show();
    }
}
}
