// Stand-in for the Chartboost SDK: interstitials are cached and shown by location
// (recorded, nothing displayed); tracked purchases are recorded as strings.
using System.Collections.Generic;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        /// <summary>
        /// Only the Game Over location exists in this stub, while the SDK's CBLocation also offers
        /// others, such as Default.
        /// </summary>
        public static readonly CBLocation GameOver = new CBLocation("Game Over");

        private CBLocation(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class Chartboost
    {
        public static List<string> Cached = new List<string>();
        public static List<string> Shown = new List<string>();
        public static List<string> TrackedPurchases = new List<string>();

        public static void cacheInterstitial(CBLocation location)
        {
            if (!Cached.Contains(location.Name))
            {
                Cached.Add(location.Name);
            }
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return Cached.Contains(location.Name);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (Cached.Remove(location.Name))
            {
                Shown.Add(location.Name);
            }
        }

        public static void trackInAppGooglePlayPurchaseEvent(string title, string description, string price, string currency, string productID, string purchaseData, string purchaseSignature)
        {
            TrackedPurchases.Add(string.Join("|", title, description, price, currency, productID, purchaseData, purchaseSignature));
        }

        public static void Reset()
        {
            Cached.Clear();
            Shown.Clear();
            TrackedPurchases.Clear();
        }
    }
}
