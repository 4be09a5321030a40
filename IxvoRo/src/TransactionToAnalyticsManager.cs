/*
 * Handlers for purchase events that send the outcome to analytics services. A completed purchase
 * parses the JSON receipt and sends the price, currency, item ids, receipt and signature to
 * GameAnalytics and Chartboost, then logs a Google Analytics transaction. Restores, deferrals and
 * cancellations each become one Google Analytics "Billing" event with value 1.
 */
using UnityEngine;
using Unibill;

public class TransactionToAnalyticsManager : MonoBehaviour {
    public static void onTransactionsCompleted(PurchaseEvent e)
    {
        Debug.Log("TransactionToAnalyticsManager::onTransactionsCompleted() - Sending Analytics Data Start");

        // Setup product information first
        System.Collections.Generic.Dictionary<string, object> dic = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(e.Receipt);
        // The receipt must be JSON holding a "signature" key. The price is sent in hundredths:
        // 2.50 becomes 250, and the int cast drops any smaller fraction.
        GameAnalyticsManager.TrackMoneyTransactions(e.PurchasedItem.isoCurrencySymbol, (int)(e.PurchasedItem.priceInLocalCurrency * 100), e.PurchasedItem.name, e.PurchasedItem.Id, "Shop", e.Receipt, dic["signature"].ToString());
        // Chartboost gets the unscaled price as a string, unlike the hundredths sent above.
        ChartboostAnalyticsManager.TrackIAP(e.PurchasedItem.name, e.PurchasedItem.description, e.PurchasedItem.priceInLocalCurrency.ToString(), e.PurchasedItem.isoCurrencySymbol, e.PurchasedItem.Id, e.Receipt, dic["signature"].ToString());

        // Log in addition to GA
        double fPrice = 0;
        // If the string doesn't parse as a plain number under the current culture, fPrice is 0 and
        // the transaction is still logged with that revenue.
        double.TryParse(e.PurchasedItem.localizedPriceString, out fPrice);
        // The receipt string doubles as the transaction id, and tax and shipping are always sent
        // as zero.
        GoogleAnalyticsManager.LogTransaction(e.Receipt, "Google - " + e.PurchasedItem.localizedTitle, fPrice, 0.0f, 0.0f);

        Debug.Log("TransactionToAnalyticsManager::onTransactionsCompleted() - Sending Analytics Data End");
    }
    public static void onTransactionsRestored()
    {
        Debug.Log("TransactionToAnalyticsManager::onTransactionsRestored() - Sending Analytics Data Start");
        // Log in addition to GA
        GoogleAnalyticsManager.LogEvent("Billing", "onTransactionsRestored", "Google", 1);
        Debug.Log("TransactionToAnalyticsManager::onTransactionsRestored() - Sending Analytics Data End");
    }
    public static void onDeferred(PurchasableItem item)
    {
        Debug.Log("TransactionToAnalyticsManager::onDeferred() - Sending Analytics Data Start");
        // Log in addition to GA
        GoogleAnalyticsManager.LogEvent("Billing", "onDeferred", "Google - " + item.localizedTitle, 1);
        Debug.Log("TransactionToAnalyticsManager::onDeferred() - Sending Analytics Data End");
    }
    /// <summary>
    /// Writes only the two log lines; no analytics call is made for a failed purchase.
    /// </summary>
    public static void onFailed(PurchaseFailedEvent item)
    {
        Debug.Log("TransactionToAnalyticsManager::onFailed() - Sending Analytics Data Start");
        Debug.Log("TransactionToAnalyticsManager::onFailed() - Sending Analytics Data End");
    }
    public static void onCancelled(PurchasableItem item)
    {
        Debug.Log("TransactionToAnalyticsManager::onCancelled() - Sending Analytics Data Start");

        // Log in addition to GA
        GoogleAnalyticsManager.LogEvent("Billing", "onCancelled", "Google - " + item.localizedTitle, 1);
        Debug.Log("TransactionToAnalyticsManager::onCancelled() - Sending Analytics Data End");
    }
}
