/*
 * Static wrappers that pass purchase and gameplay events to the Chartboost and GameAnalytics SDKs,
 * so callers need no instance; most methods forward their arguments unchanged to a single SDK
 * call.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class ChartboostAnalyticsManager : MonoBehaviour
{
    public static void TrackIAP(string title, string description, string price, string currency, string productID, string purchaseData, string purchaseSignature)
    {
        Debug.Log("ChartboostAnalyticsManager::TrackIAP() - called");
        // Reports the purchase as a Google Play purchase whatever the platform.
        ChartboostSDK.Chartboost.trackInAppGooglePlayPurchaseEvent(title, description, price, currency, productID, purchaseData, purchaseSignature);
    }
}

public class GameAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// amount is passed as an integer; the caller sends the price multiplied by 100.
    /// </summary>
    public static void TrackMoneyTransactions(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature = null)
    {
        // Sent as a Google Play business event; signature is null when the caller leaves it out.
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
    }

    public static void BalanceVirtualEconomy()
    {
    }

    public static void TrackPlayerProgression(GA_Progression.GAProgressionStatus progressionStatus, string progression01 ,string progression02, string progression03, int score)
    {
        // The three progression strings and the score go to GameAnalytics exactly as given.
        GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, score);
    }

    public static void TrackCustomDesignEvent(string eventName, float eventValue)
    {
        GameAnalytics.NewDesignEvent(eventName, eventValue);
    }

    public static void LogErrorEvent(GA_Error.GAErrorSeverity severity, string message)
    {
        // Severity and message go through as given, so the caller chooses how serious the error
        // is.
        GameAnalytics.NewErrorEvent(severity, message);
    }

    public static void UseCustomDimensions(string customDimension)
    {
        // Sets only custom dimension 01; no other dimension slot is set from this class.
        GameAnalytics.SetCustomDimension01(customDimension);
    }
}
