/*
 * Checks the daily reward popup in the main menu. OpenReward seeds player data so the intro has
 * played and the personal-data popup has been shown, sets the streak and experience, waits briefly
 * and returns the popup. The tests then tap its buttons and read the backpack, the player's
 * experience and the day views. These checks cover how the streak picks the day, how the player's
 * level scales gold, experience and health packs, how an ad doubles the reward, and that a
 * collected reward is not offered again the same day.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Menu;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class DailyRewardTests
    {
        private static DailyRewardViewController OpenReward(int daysInARow, float experience)
        {
            // Marking the intro as played and the personal-data popup as shown lets the reward
            // popup be the first thing up after the 0.2 second run.
            Open(data =>
            {
                data.PlayerSessionData.initialMainMenuAnimationPlayed = true;
                data.PlayerData.gdprCompliancePopupWasShown = true;
                data.PlayerData.playedDaysInARow = daysInARow;
                data.PlayerData.currentExperience = experience;
            });
            Engine.Run(0.2f);
            return Find<DailyRewardViewController>();
        }

        [Fact]
        public void RewardScaledByLevelIsDoubledByAnAdAndCollectedOncePerDay()
        {
            using var world = new TestWorld();
            DailyRewardViewController reward = OpenReward(0, 40);
            // With 40 experience the day 1 gold reads +110; the ad doubles it to +220 and then
            // sets the ad button inactive.
            Assert.Equal("+110", reward.day1GoldRewardText.text);
            Assert.True(reward.dayViews[0].activeContainer.activeSelf && reward.dayViews[1].lockedContainer.activeSelf);

            reward.WatchAdButtonTapped();
            Assert.Equal("+220", reward.day1GoldRewardText.text);
            Assert.True(reward.watchAdButtonInactiveContainer.activeSelf);
            reward.GetRewardButtonTapped();
            Engine.Step(Frame);

            Assert.Null(Find<DailyRewardViewController>());
            // Collecting adds the doubled 220 gold, closes the popup and leaves time running at
            // normal speed; reloading the menu must not show the popup again.
            Assert.Equal(220, Data.PlayerData.playerBackpack.gold);
            Assert.Equal(1f, Time.timeScale);
            SceneManager.LoadScene("MainMenu");
            Engine.Run(0.5f);
            Assert.Null(Find<DailyRewardViewController>());
        }

        [Theory]
        [InlineData(12, 0)]
        [InlineData(36, 2)]
        [InlineData(72, 1)]
        public void CollectedRewardComesBackWithTheNextDayOfTheStreak(int hoursSinceLastDay, int day)
        {
            using var world = new TestWorld();
            Open(data =>
            {
                data.PlayerSessionData.initialMainMenuAnimationPlayed = true;
                data.PlayerData.gdprCompliancePopupWasShown = true;
                data.PlayerData.dailyRewardBonusReceived = true;
                data.PlayerData.lastPlayedDay = System.DateTime.UtcNow.AddHours(-hoursSinceLastDay);
                // An application pause and resume is sent while the data is prepared, after the
                // last played day has been set back by the given hours.
                Engine.SendApplicationPause(true);
                Engine.SendApplicationPause(false);
            });
            Engine.Run(0.2f);

            DailyRewardViewController reward = Find<DailyRewardViewController>();
            // The day is read from the first active day view, or is 0 when no popup appears: 12
            // hours gives none, 36 hours gives day 2 and 72 hours gives day 1.
            Assert.Equal(day, reward == null ? 0 : System.Array.FindIndex(reward.dayViews, d => d.activeContainer.activeSelf) + 1);
        }

        /// <summary>
        /// Each row gives days in a row and starting experience, then the expected gold, added
        /// experience and health packs; for example, day 4 at 0 experience gives 210 gold, 63
        /// experience and 2 health packs, while day 5 at 180 experience gives only 120 gold.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 0, 0, 1)]
        [InlineData(2, 180, 0, 48, 0)]
        [InlineData(3, 0, 158, 0, 1)]
        [InlineData(4, 0, 210, 63, 2)]
        [InlineData(5, 180, 120, 0, 0)]
        public void TheStreakPicksTheDayAndTheLevelScalesGoldAndExperience(int daysInARow, float experience, int gold, int exp, int health)
        {
            using var world = new TestWorld();
            DailyRewardViewController reward = OpenReward(daysInARow, experience);

            reward.GetRewardButtonTapped();

            PlayerBackpack backpack = Data.PlayerData.playerBackpack;
            Assert.Equal((gold, experience + exp, health), (backpack.gold, Data.PlayerData.currentExperience, backpack.healthPacksCount));
            // The number of completed day markers must equal daysInARow mod 5, so on day 5 none
            // are shown as completed.
            Assert.Equal(daysInARow % 5, reward.dayViews.Count(d => d.completeContainer.activeSelf));
        }
    }
}
