// Stand-in for the Google Mobile Ads (AdMob) plugin: a banner keeps its loaded, shown and
// destroyed state; every banner made is listed in BannerView.Created. Nothing is displayed.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        public static List<BannerView> Created = new List<BannerView>();

        /// <summary>
        /// The ad unit id, size and position are ignored in this stub, while the plugin uses them
        /// to request the banner and place it on screen.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Created.Add(this);
        }

        public bool Loaded { get; private set; }
        public bool Shown { get; private set; }
        public bool Destroyed { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (!Destroyed && request != null)
            {
                Loaded = true;
                Shown = true;
            }
        }

        public void Show()
        {
            Shown = !Destroyed;
        }

        public void Hide()
        {
            Shown = false;
        }

        public void Destroy()
        {
            Destroyed = true;
            Shown = false;
        }

        public static void Reset()
        {
            Created.Clear();
        }
    }
}
