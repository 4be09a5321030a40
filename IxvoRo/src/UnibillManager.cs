using Unibill;
using IxvoRo.Platform_All;

/// <summary>
/// Starts Unibill, which reads its items from its inventory file, and hands its purchase events
/// on to PaymentManager and TransactionToAnalyticsManager.
/// </summary>
public static class UnibillManager
{
    private static bool m_bStarted = false;

    /// <summary>
    /// Runs once; later calls leave the biller as it is.
    /// </summary>
    public static void UnibillInit()
    {
        if (m_bStarted)
        {
            return;
        }
        m_bStarted = true;

        Unibiller.onBillerReady += OnBillerReady;
        Unibiller.onPurchaseCompleteEvent += OnPurchased;
        Unibiller.onPurchaseFailed += OnFailed;
        Unibiller.onPurchaseCancelled += TransactionToAnalyticsManager.onCancelled;
        Unibiller.onPurchaseDeferred += TransactionToAnalyticsManager.onDeferred;
        Unibiller.onTransactionsRestored += OnTransactionsRestored;
        Unibiller.Initialise();
    }

    public static bool Initialised()
    {
        return Unibiller.Initialised;
    }

    /// <summary>
    /// Buys the pack that removes the ads: PaymentManager's non-consumable item.
    /// </summary>
    public static void BuyItem()
    {
        PaymentItemInfo item = PaymentManager.PaymentItems.Find(i => i.purchaseType == PaymentManager.PurchaseType.UnConsumable);
        if (null != item)
        {
            Unibiller.initiatePurchase(item.unibillID);
        }
    }

    private static void OnBillerReady(bool bReady)
    {
        GMDebug.Log("UnibillManager::OnBillerReady() - " + bReady);
    }

    private static void OnPurchased(PurchaseEvent e)
    {
        PaymentManager.PaySuccessful();
        TransactionToAnalyticsManager.onTransactionsCompleted(e);
    }

    private static void OnFailed(PurchaseFailedEvent e)
    {
        TransactionToAnalyticsManager.onFailed(e);
        PaymentManager.PayFailed();
    }

    private static void OnTransactionsRestored(bool bSuccess)
    {
        if (bSuccess)
        {
            TransactionToAnalyticsManager.onTransactionsRestored();
        }
    }
}
