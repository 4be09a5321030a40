/*
 * Tests of the remove-ads purchase and of achievement reporting. The purchase test starts from a
 * fresh device, so no purchase is on record, and it resets what GameAnalytics, Chartboost and
 * GoogleAnalyticsV3 have recorded. It then uses Unibiller.CompleteNextPurchase to decide whether a
 * PayRemoveAds call succeeds.
 */
using System.Linq;
using ChartboostSDK;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    public class PaymentTests
    {
        [Fact]
        public void RemoveAds_StaysUnpaid_UntilAPurchaseCompletes()
        {
            Game.Restart();
            GameAnalytics.Reset();
            Chartboost.Reset();
            GoogleAnalyticsV3.Reset();
            PaymentManager.InitPayment();

            PaymentManager.PayRemoveAds();
            Assert.False(GameInstance.Instance.Player.RemoveAds);

            // Only the purchase after this call completes. The reloaded profile must then have
            // RemoveAds, with the latest banner hidden and the sale recorded by all three
            // libraries.
            Unibiller.CompleteNextPurchase();
            PaymentManager.PayRemoveAds();

            Assert.True(GameInstance.Instance.LoadPlayerProfile());
            Assert.True(GameInstance.Instance.Player.RemoveAds);
            Assert.False(BannerView.Created.Last().Shown);
            Assert.Contains(GameAnalytics.Events, e => e.StartsWith("business:USD|99|Stack Of Golden Bones|1965789937|"));
            Assert.Single(Chartboost.TrackedPurchases);
            Assert.Contains(GoogleAnalyticsV3.Hits, h => h.StartsWith("transaction:"));
        }

        [Fact]
        public void ComboAchievements_ReportOnlyThoseReached()
        {
            Game.Start();
            Host.ReportedProgress.Clear();

            AchievementManager.CheckIsAchieve("combo", 50);

            // Keys are sorted by length and then by text, so the check doesn't depend on report
            // order. A combo of 50 must report exactly the 10 and 50 achievements, each at 100.
            Assert.Equal(new[] { "ACH_COMBO_10", "ACH_COMBO_50" }, Host.ReportedProgress.Select(p => p.Key).OrderBy(k => k.Length).ThenBy(k => k));
            Assert.All(Host.ReportedProgress, p => Assert.Equal(100.0, p.Value));
        }
    }
}
