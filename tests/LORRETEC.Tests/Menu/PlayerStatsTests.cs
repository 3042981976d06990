/*
 * Tests the player stats chalkboard in the main menu: the figures it shows from saved data, the
 * rewarded ad that adds experience, and the sign-in done before leaderboards or achievements.
 * Player data is set through OpenSettled's prepare before the menu loads. Assertions read the
 * board's texts and fill, the ads shown, the player's experience and the local user's sign-in
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Xunit;
using VoxelBusters.NativePlugins;
using LORRETEC.Game.MainMenu;
using LORRETEC.Ui.Controllers.Menu;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class PlayerStatsTests
    {
        [Fact]
        public void ChalkboardShowsTheStatsAndARewardedAdAddsExperience()
        {
            using var world = new TestWorld();
            PlayerStatsChalkBoard board = OpenSettled(data =>
            {
                data.PlayerData.currentExperience = 130;
                data.PlayerData.totalKilledZombiesNormal = 5;
                data.PlayerData.totalKilledZombiesHard = 7;
                data.PlayerData.totalGameTime = 90061;
                data.PlayerData.playedDaysInARow = 2;
            }).playerStatsChalkBoard;

            // With 130 experience the board shows level 3, with 30 gathered of the 80 needed for
            // the next level. Kills are 5 + 7 = 12. Play time, read as seconds, is 90061 = 25 ×
            // 3600 + 61, so 25 hours and 1 minute.
            Assert.Equal(new[] { "3", "130", "30", "80", "12", "25", "1", "3" }, new[]
            {
                board.levelCountText.text, board.totalExpCountText.text, board.nextLevelCollectedText.text, board.nextLevelNeededText.text,
                board.stoppedZombiesCountText.text, board.totalPlayTimeHourCountText.text, board.totalPlayTimeMinuteCountText.text,
                board.daysPlayedInARowCountText.text
            });
            // The fill is the next-level share: 30 / 80 = 0.375.
            Assert.Equal(0.375f, board.nextlevelExpFill.fillAmount, 3);

            // One rewarded ad is expected to be shown, with ExperiencePerAd added to the saved
            // experience and the text updated to match.
            board.WatchAdButtonTapped();

            Assert.Single(Advertisements.Instance.ShownAds);
            Assert.Equal(130 + ExperiencePerAd, Data.PlayerData.currentExperience);
            Assert.Equal((130 + ExperiencePerAd).ToString(), board.totalExpCountText.text);
        }

        [Fact]
        public void ButtonsWorkOnlyWhileTheCameraIsAtTheBoard()
        {
            using var world = new TestWorld();
            var menu = OpenSettled();
            Button watchAd = menu.playerStatsChalkBoard.watchAdButton;

            // Right after the tap the camera is still on its way, so the button is not yet usable.
            // After a second at the board it takes input, and back switches both flags off at
            // once.
            Tap(menu.settings.playerStatsTappableObject);
            Assert.False(watchAd.interactable);
            Engine.Run(1f);
            Assert.True(watchAd.interactable && watchAd.GetComponent<Image>().raycastTarget);

            Find<MainMenuViewController>().BackButtonTapped();
            Assert.False(watchAd.interactable || watchAd.GetComponent<Image>().raycastTarget);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LeaderboardAndAchievementsSignInFirst(bool leaderboard)
        {
            using var world = new TestWorld();
            PlayerStatsChalkBoard board = OpenSettled().playerStatsChalkBoard;
            // The user is signed out first, so the test shows that each button signs in again
            // before it goes on.
            NPBinding.GameServices.LocalUser.SignOut(null);

            if (leaderboard)
                board.LeaderboardButtonTapped();
            else
                board.AchievementButtonTapped();

            Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
        }
    }
}
