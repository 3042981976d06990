/*
 * Starts the game with CoreGame.Start and checks AdManager, PurchaseManager and AnalyticsManager
 * through what they drive. Advertisements.Instance records shown ads and consent, the store
 * decides whether a purchase is paid, and FirebaseAnalytics collects logged events. Ad outcomes
 * reach the caller only through callbacks, and rewarded ad calls also log an Ad_Status event, so
 * those tests check both. The no-ads purchase is checked again after world.Restart to show it
 * outlives the session.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;
using LORRETEC.Core.Managers;

namespace LORRETEC.Tests.Core
{
    public class AdsPurchasesAnalyticsTests
    {
        /// <summary>
        /// Flattens each logged event with the given name into "name=value" pairs joined by commas,
        /// so a test compares a whole event as one string, such as "Level_Wave=Level_2_5".
        /// </summary>
        private static string[] Logged(string name) =>
            FirebaseAnalytics.LoggedEvents.Where(e => e.Name == name).Select(e => string.Join(",", e.Parameters.Select(p => p.Name + "=" + p.Value))).ToArray();

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RewardedAdCallsBackWithSuccessAndPassesTheConsentOn(bool consent)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            // The player's usePersonalData flag is what AdManager passes on as ad consent;
            // UserConsent is checked against it below for both values.
            game.DataManager.PlayerData.usePersonalData = consent;
            bool? watched = null;

            game.AdManager.ShowRewardedAd(success => watched = success);

            Assert.True(watched);
            Assert.Equal(new[] { Advertisements.RewardedVideo }, Advertisements.Instance.ShownAds);
            Assert.Equal(consent, Advertisements.Instance.UserConsent);
            Assert.Equal(new[] { "ShowRewardedAd=Ready" }, Logged("Ad_Status"));
        }

        [Fact]
        public void RewardedAdWithNoneReadyCallsBackWithFailure()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            // With no ad filled, the rewarded call still answers, but with false, and it logs
            // Not_Ready instead of showing anything.
            Advertisements.Instance.Filled = false;
            bool? watched = null;

            game.AdManager.ShowRewardedAd(success => watched = success);

            Assert.False(watched);
            Assert.Empty(Advertisements.Instance.ShownAds);
            Assert.Equal(new[] { "ShowRewardedAd=Not_Ready" }, Logged("Ad_Status"));
        }

        [Fact]
        public void InterstitialCallsBackWhenClosed()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            int closed = 0;

            game.AdManager.ShowInterstitialAd(() => closed++);
            // Each interstitial calls its own callback once it closes, so two shows give two
            // callbacks and two recorded ads.
            game.AdManager.ShowInterstitialAd(() => closed++);

            Assert.Equal(2, closed);
            Assert.Equal(new[] { Advertisements.Interstitial, Advertisements.Interstitial }, Advertisements.Instance.ShownAds);
        }

        [Fact]
        public void DeveloperNoAdsModeAnswersAtOnceWithoutAnAd()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            // In developer no-ads mode both kinds of ad answer at once as if watched, and the ad
            // service is never initialised.
            game.AdManager.NoAdDeveloperMode(true);
            bool closed = false, watched = false;

            game.AdManager.ShowInterstitialAd(() => closed = true);
            game.AdManager.ShowRewardedAd(success => watched = success);

            Assert.True(closed);
            Assert.True(watched);
            Assert.Empty(Advertisements.Instance.ShownAds);
            Assert.False(Advertisements.initialized);
        }

        [Fact]
        public void UnpaidStoreGrantsNothingAndAdsStayOn()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            Product bought = null;

            // Without a paid store, neither buying nor restoring grants the product, so the
            // callback never runs and interstitials still show.
            game.PurchaseManager.BuyNoAds(product => bought = product);
            game.PurchaseManager.RestorePurchases();
            bool closed = false;
            game.AdManager.ShowInterstitialAd(() => closed = true);

            Assert.Null(bought);
            Assert.False(game.PurchaseManager.IsNoAdsPurchased());
            Assert.True(closed);
            Assert.Single(Advertisements.Instance.ShownAds);
        }

        [Fact]
        public void PaidStoreGrantsNoAdsWhichSkipsInterstitialsInLaterSessionsToo()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            // Once the store is set to paid, BuyNoAds hands back the no-ads product and the
            // purchase is reported at once.
            StandInStore.Paid = true;
            Product bought = null;

            game.PurchaseManager.BuyNoAds(product => bought = product);

            Assert.Equal(PurchaseManager.PRODUCT_ID_NO_ADS, bought.definition.id);
            Assert.True(game.PurchaseManager.IsNoAdsPurchased());
            // After the restart a fresh GameManager still reports the purchase, and its
            // interstitial call answers at once without showing an ad.
            world.Restart();
            game = CoreGame.Start();
            Assert.True(game.PurchaseManager.IsNoAdsPurchased());
            bool closed = false;
            game.AdManager.ShowInterstitialAd(() => closed = true);
            Assert.True(closed);
            Assert.Empty(Advertisements.Instance.ShownAds);
        }

        [Fact]
        public void EventsReachAnalyticsOnceFirebaseIsAvailable()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            AnalyticsManager analytics = game.AnalyticsManager;
            // Starting reports one app activation, and the pause followed by a resume below
            // reports a second.
            Assert.Equal(1, FB.ActivateAppCount);

            Engine.SendApplicationPause(true);
            Engine.SendApplicationPause(false);
            analytics.LogScreen(AnalyticsManager.MainMenuScreen.Settings);
            // A level name passed as a string is logged as Start_Level with spaces turned into
            // underscores, while an enum screen goes to Move_To_Screen under its name.
            analytics.LogScreen("Level 2");
            analytics.LogPlayerDie("Level 2", 5);
            analytics.LogAdStatus("ShowInterstitialAd", "Not_Ready");

            Assert.Equal(2, FB.ActivateAppCount);
            Assert.Equal(new[] { "Screen=Settings" }, Logged("Move_To_Screen"));
            Assert.Equal(new[] { "Level=Level_2" }, Logged("Start_Level"));
            Assert.Equal(new[] { "Level_Wave=Level_2_5" }, Logged("Game_Over"));
            Assert.Equal(new[] { "ShowInterstitialAd=Not_Ready" }, Logged("Ad_Status"));
        }

        [Fact]
        public void EventsAreDroppedWhileFirebaseIsUnavailable()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            // With Firebase marked unavailable, screen, death and ad-status events are all
            // dropped, and the null reward callback below is accepted without error.
            game.AnalyticsManager.FirebaseIsAvailable = false;

            game.AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.Inventory);
            game.AnalyticsManager.LogPlayerDie("Level 1", 1);
            game.AdManager.ShowRewardedAd(null);

            Assert.Empty(FirebaseAnalytics.LoggedEvents);
        }
    }
}
