/*
 * Static front for a GoogleAnalyticsV3 component. Awake looks the component up on a scene object
 * named GAv3 and keeps it across scene loads. Each static Log method forwards its arguments
 * unchanged to the same-named method on that component. Until Awake has set the field, or if the
 * lookup yielded null, every call returns without sending anything, so earlier hits are not
 * queued.
 */
using UnityEngine;

public class GoogleAnalyticsManager : MonoBehaviour {

    /// <summary>
    /// Shared by every static method. Each Awake sets it again, so another instance of this manager
    /// overwrites it.
    /// </summary>
    public static GoogleAnalyticsV3 googleAnalytics = null;

    void Awake() {
        // Requires an active GameObject named exactly GAv3 that carries the component, because
        // GameObject.Find only sees active objects.
        googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
        // Passing the component keeps its whole GameObject alive across scene changes, so the
        // static reference stays valid after loads.
        DontDestroyOnLoad(googleAnalytics);
    }


    /// <summary>
    /// Each overload pair takes either raw fields or a prebuilt hit builder, and both forms go
    /// through the same null guard.
    /// </summary>
    public static void LogScreen(string title) {
        if (googleAnalytics != null) {
            googleAnalytics.LogScreen(title);
        }
    }

    public static void LogScreen(AppViewHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogScreen(builder);
        }
    }


    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        if (googleAnalytics != null) {
            googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
        }
    }

    public static void LogEvent(EventHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogEvent(builder);
        }
    }


    /// <summary>
    /// transID ties items logged with LogItem to this transaction. Revenue, tax and shipping are
    /// passed exactly as given.
    /// </summary>
    public static void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) {
        if (googleAnalytics != null) {
            googleAnalytics.LogTransaction(transID, affiliation, revenue, tax, shipping);
        }
    }

    public static void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
        if (googleAnalytics != null) {
            googleAnalytics.LogTransaction(transID, affiliation, revenue, 
                tax, shipping, currencyCode);
        }
    }

    public static void LogTransaction(TransactionHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogTransaction(builder);
        }
    }

    
    public static void LogItem(string transID, string name, string sku, string category, 
                               double price, long quantity) {
        if (googleAnalytics != null) {
            googleAnalytics.LogItem(transID, name, sku, category, price, quantity);
        }
    }

    public static void LogItem(string transID, string name, string sku, string category, 
                               double price, long quantity, string currencyCode) {
        if (googleAnalytics != null) {
            googleAnalytics.LogItem(transID, name, sku, category, price, quantity, currencyCode);
        }
    }

    public static void LogItem(ItemHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogItem(builder);
        }
    }


    /// <summary>
    /// isFatal is forwarded as-is to mark the exception hit as fatal or not.
    /// </summary>
    public static void LogException(string exceptionDescription, bool isFatal) {
        if (googleAnalytics != null) {
            googleAnalytics.LogException(exceptionDescription, isFatal);
        }
    }

    public static void LogException(ExceptionHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogException(builder);
        }
    }


    public static void LogSocial(string socialNetwork, string socialAction, string socialTarget) {
        if (googleAnalytics != null) {
            googleAnalytics.LogSocial(socialNetwork, socialAction, socialTarget);
        }
    }

    public static void LogSocial(SocialHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogSocial(builder);
        }
    }


    /// <summary>
    /// timingInterval is passed through without unit conversion.
    /// </summary>
    public static void LogTiming(string timingCategory, long timingInterval, 
                                 string timingName, string timingLabel) {
        if (googleAnalytics != null) {
            googleAnalytics.LogTiming(timingCategory, timingInterval,
                timingName, timingLabel);
        }
    }

    public static void LogTiming(TimingHitBuilder builder) {
        if (googleAnalytics != null) {
            googleAnalytics.LogTiming(builder);
        }
    }
}
