// Stand-in for the Google Analytics (v3) Unity plugin: a GoogleAnalyticsV3 component whose
// Log calls record each hit as a string in GoogleAnalyticsV3.Hits, and the hit builders. No network.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AppViewHitBuilder { }

public class EventHitBuilder { }

public class ExceptionHitBuilder { }

public class ItemHitBuilder { }

public class SocialHitBuilder { }

public class TransactionHitBuilder { }

public class TimingHitBuilder
{
    internal string timingCategory;

    public TimingHitBuilder SetTimingCategory(string timingCategory)
    {
        this.timingCategory = timingCategory;
        return this;
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static List<string> Hits = new List<string>();

    public static void Reset()
    {
        Hits.Clear();
    }

    private static void Hit(string kind, params object[] values)
    {
        string[] parts = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            parts[i] = System.Convert.ToString(values[i], CultureInfo.InvariantCulture);
        }
        Hits.Add(kind + ":" + string.Join("|", parts));
    }

    public void LogScreen(string title) { Hit("screen", title); }
    /// <summary>
    /// In this stub the builder overloads record only the hit kind, plus the category for timing,
    /// because these builders hold no other values; the plugin sends everything set on the builder.
    /// </summary>
    public void LogScreen(AppViewHitBuilder builder) { Hit("screen"); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Hit("event", eventCategory, eventAction, eventLabel, value); }
    public void LogEvent(EventHitBuilder builder) { Hit("event"); }

    public void LogException(string exceptionDescription, bool isFatal) { Hit("exception", exceptionDescription, isFatal); }
    public void LogException(ExceptionHitBuilder builder) { Hit("exception"); }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity) { Hit("item", transID, name, sku, category, price, quantity); }
    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode) { Hit("item", transID, name, sku, category, price, quantity, currencyCode); }
    public void LogItem(ItemHitBuilder builder) { Hit("item"); }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget) { Hit("social", socialNetwork, socialAction, socialTarget); }
    public void LogSocial(SocialHitBuilder builder) { Hit("social"); }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) { Hit("timing", timingCategory, timingInterval, timingName, timingLabel); }
    public void LogTiming(TimingHitBuilder builder) { Hit("timing", builder.timingCategory); }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) { Hit("transaction", transID, affiliation, revenue, tax, shipping); }
    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode) { Hit("transaction", transID, affiliation, revenue, tax, shipping, currencyCode); }
    public void LogTransaction(TransactionHitBuilder builder) { Hit("transaction"); }
}
