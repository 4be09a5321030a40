// Stand-in for the Unibill in-app purchase plugin: the catalogue read from the game's inventory
// data file (Resources/unibillInventory.json), and a biller that answers unpaid: every purchase
// fails, unless a test's own CompleteNextPurchase call came first. Restore brings back only
// purchases completed in this process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Unibill;
using UnityEngine;

namespace Unibill
{
    public class PurchaseEvent
    {
        internal PurchaseEvent(PurchasableItem item, string receipt)
        {
            PurchasedItem = item;
            Receipt = receipt;
        }

        public PurchasableItem PurchasedItem { get; }
        public string Receipt { get; }
    }

    public class PurchaseFailedEvent
    {
    }
}

public class PurchasableItem
{
    internal PurchasableItem(string id, string name, string description, decimal price, string isoCurrency)
    {
        Id = id;
        this.name = name;
        this.description = description;
        localizedTitle = name;
        // The price string is only the number in invariant culture (a catalogue price of 0.99
        // gives "0.99"), with no currency sign, unlike the store-formatted localised price the
        // real Unibill reports.
        localizedPriceString = price.ToString(CultureInfo.InvariantCulture);
        isoCurrencySymbol = isoCurrency;
        priceInLocalCurrency = price;
    }

    public string Id { get; }
    public string name { get; }
    public string description { get; }
    public string localizedTitle { get; }
    public string localizedPriceString { get; }
    public string isoCurrencySymbol { get; }
    public decimal priceInLocalCurrency { get; }
}

public static class Unibiller
{
    private static readonly Dictionary<string, PurchasableItem> catalogue = new Dictionary<string, PurchasableItem>();
    private static readonly List<PurchaseEvent> completed = new List<PurchaseEvent>();
    private static bool completeNext;

    public static event Action<bool> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;
#pragma warning disable CS0067, CS0414 // never raised: the stand-in never cancels or defers
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
#pragma warning restore CS0067, CS0414
    public static event Action<bool> onTransactionsRestored;

    public static bool Initialised { get; private set; }

    public static void Initialise()
    {
        foreach (JObject item in JArray.Parse(((TextAsset)Resources.Load("unibillInventory")).text))
        {
            string id = (string)item["id"];
            catalogue[id] = new PurchasableItem(id, (string)item["name"], (string)item["description"], (decimal)item["price"], (string)item["currency"]);
        }
        Initialised = true;
        onBillerReady?.Invoke(true);
    }

    // Test side only: the next purchase of a known item completes instead of failing.
    public static void CompleteNextPurchase()
    {
        completeNext = true;
    }

    // An unknown item, or any item while billing is unavailable (not initialised, or no test
    // call came first), fails.
    public static void initiatePurchase(string id)
    {
        PurchasableItem item;
        if (id == null || !catalogue.TryGetValue(id, out item) || !Initialised || !completeNext)
        {
            onPurchaseFailed?.Invoke(new PurchaseFailedEvent());
            return;
        }
        completeNext = false;
        // Order ids are counted from the purchases completed since the last Reset ("order-1", then
        // "order-2"), and the signature is a plain SHA-256 of the id and product, unlike a
        // store-issued receipt.
        string orderId = "order-" + (completed.Count + 1).ToString(CultureInfo.InvariantCulture);
        JObject receipt = new JObject
        {
            ["orderId"] = orderId,
            ["productId"] = item.Id,
            ["signature"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(orderId + "|" + item.Id))).ToLowerInvariant()
        };
        PurchaseEvent e = new PurchaseEvent(item, receipt.ToString(Newtonsoft.Json.Formatting.None));
        completed.Add(e);
        onPurchaseCompleteEvent?.Invoke(e);
    }

    public static void restoreTransactions()
    {
        foreach (PurchaseEvent e in completed.ToArray())
        {
            onPurchaseCompleteEvent?.Invoke(e);
        }
        onTransactionsRestored?.Invoke(true);
    }

    public static void Reset()
    {
        catalogue.Clear();
        completed.Clear();
        completeNext = false;
        Initialised = false;
        onBillerReady = null;
        onPurchaseCompleteEvent = null;
        onPurchaseFailed = null;
        onPurchaseCancelled = null;
        onPurchaseDeferred = null;
        onTransactionsRestored = null;
    }
}
