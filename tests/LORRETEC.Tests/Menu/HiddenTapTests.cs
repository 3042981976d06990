/*
 * Checks the hidden developer taps in the main menu. Tapping certain objects enough times opens
 * the debug info popup with a message, and one tap fewer does nothing. DebugText reads the popup's
 * input field, so each step closes the popup and steps a frame before the next tap opens it again.
 * The tests cover turning on no-ad testing, showing the push token and received messages,
 * completing the next campaign level, and the chalkboard's experience gift.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Firebase.Messaging;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.MainMenu;
using LORRETEC.Ui.Controllers.Shared;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class HiddenTapTests
    {
        private static string DebugText() => Find<DebugInfoViewController>().GetComponentInChildren<InputField>().text;

        [Fact]
        public void EnoughTapsTurnOnNoAdsTestingShowThePushTokenAndCompleteTheNextLevel()
        {
            using var world = new TestWorld();
            // Level 1 is completed with three stars so the unlock tap has a next level, level 2,
            // to complete.
            OpenSettled(data => data.PlayerData.SetCampaignLevelStatus(1, CampaignLevelStatusType.CompletedStar3));
            WaitForMessaging();
            // The token and a message are raised before the push-testing tap so the popup can list
            // them.
            FirebaseMessaging.RaiseTokenReceived("token-42");
            FirebaseMessaging.RaiseMessageReceived(new System.Collections.Generic.Dictionary<string, string> { ["event"] = "backpackReward", ["xp"] = "5" });

            // 21 taps reach the threshold; the theory below shows that 20 open nothing.
            Tap(Find<NoAdTestingTappableObject>(), 21);
            Assert.Equal("No Ad mode enabled!", DebugText());
            bool rewarded = false;
            // In no-ad mode a rewarded ad reports success at once and no ad is recorded as shown.
            GameManager.Instance.AdManager.ShowRewardedAd(ok => rewarded = ok);
            Assert.True(rewarded);
            Assert.Empty(Advertisements.Instance.ShownAds);
            Find<DebugInfoViewController>().CloseButtonTapped();
            Engine.Step(Frame);

            Tap(Find<PushNotificationTestingTappableObject>(), 21);
            Assert.Contains("RegistrationToken:token-42", DebugText());
            Assert.Contains("xp=5", DebugText());
            Find<DebugInfoViewController>().CloseButtonTapped();
            Engine.Step(Frame);

            // The unlock object needs 31 taps; afterwards level 2 has a completed status and the
            // popup names it.
            Tap(Find<UnlockNextCampaignLevelTappableObject>(), 31);
            Assert.NotEqual(CampaignLevelStatusType.NotCompleted, Data.PlayerData.GetCampaignLevelStatus(2));
            Assert.StartsWith("Level 2 was completed", DebugText());
        }

        [Theory]
        [InlineData(typeof(NoAdTestingTappableObject), 20)]
        [InlineData(typeof(PushNotificationTestingTappableObject), 20)]
        [InlineData(typeof(UnlockNextCampaignLevelTappableObject), 30)]
        public void FewerTapsDoNothing(System.Type tappable, int taps)
        {
            using var world = new TestWorld();
            OpenSettled();

            // One tap short of each threshold leaves the popup closed and level 1 not completed.
            Tap((Component)Object.FindObjectOfType(tappable), taps);

            Assert.Null(Find<DebugInfoViewController>());
            Assert.Equal(CampaignLevelStatusType.NotCompleted, Data.PlayerData.GetCampaignLevelStatus(1));
        }

        [Fact]
        public void ChalkboardGivesDeveloperExperienceOnTheTwentySecondTap()
        {
            using var world = new TestWorld();
            PlayerStatsChalkBoard board = OpenSettled().playerStatsChalkBoard;

            // The first 21 taps give nothing; the 22nd adds ten ads' worth of experience and
            // updates the chalkboard's total text.
            for (int i = 0; i < 21; i++)
                board.AddExpForDevelopers();
            Assert.Equal(0, Data.PlayerData.currentExperience);
            board.AddExpForDevelopers();

            Assert.Equal(10 * ExperiencePerAd, Data.PlayerData.currentExperience);
            Assert.Equal((10 * ExperiencePerAd).ToString(), board.totalExpCountText.text);
        }
    }
}
