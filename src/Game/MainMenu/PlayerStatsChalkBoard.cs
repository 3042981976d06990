/*
 * Fills the stats chalkboard from the player data held by DataManager and hands button taps to the
 * achievement, ad and analytics managers. UpdateView redraws every label and count in one pass.
 * Any code that changes experience adds to PlayerData, saves it and then calls UpdateView, so the
 * board never shows unsaved values. The managers are looked up through GameManager.Instance on
 * every access, so none of them is cached in this component.
 */
using I2.Loc;
using UnityEngine;
using System;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Game.MainMenu
{
    public class PlayerStatsChalkBoard : MonoBehaviour
    {
        public Button leaderboardButton;
        public Button achievementButton;
        public Button watchAdButton;

        public Text playerStatisticsTitleText;

        public Text levelCountText;

        public Text totalExpLabelText;
        public Text totalExpCountText;

        public Image nextlevelExpFill;
        public Text nextLevelCollectedText;
        public Text nextLevelNeededText;

        public Text stoppedZombiesLabelText;
        public Text stoppedZombiesCountText;

        public Text totalPlayTimeLabelText;
        public Text totalPlayTimeHourLabelText;
        public Text totalPlayTimeMinuteLabelText;
        public Text totalPlayTimeHourCountText;
        public Text totalPlayTimeMinuteCountText;

        public Text daysPlayedInARowLabelText;
        public Text daysPlayedInARowCountText;
        public Text daysPlayedInARowDaysLabelText;

        public Text watchAdAddExpCountText;
        public Text watchAdAddExpLabelText;
        public int experiencePerAdVideo;
        
        /// <summary>
        /// Counts the taps made so far toward the hidden experience grant in AddExpForDevelopers.
        /// It is not saved, so it starts again at zero with each instance.
        /// </summary>
        private int developersNumberOfTapps;

        private DataManager DataManager => GameManager.Instance.DataManager;
        private AchievementsManager AchievementsManager => GameManager.Instance.AchievementsManager;
        private AdManager AdManager => GameManager.Instance.AdManager;
        private AnalyticsManager AnalyticsManager => GameManager.Instance.AnalyticsManager;

        public void UpdateView()
        {
            var playerData = DataManager.PlayerData;

            var levelInfo = playerData.GetLevelInfo();

            // The localized labels are read again on every refresh, so a language change appears
            // the next time UpdateView runs.
            playerStatisticsTitleText.text = ScriptLocalization.Player_Statistics;

            totalExpLabelText.text = ScriptLocalization.Total_Exp + " :";
            stoppedZombiesLabelText.text = ScriptLocalization.Stopped_Zombies + " :";
            totalPlayTimeLabelText.text = ScriptLocalization.Total_Play_Time + " :";
            totalPlayTimeHourLabelText.text = ScriptLocalization.hr;
            totalPlayTimeMinuteLabelText.text = ScriptLocalization.min;
            daysPlayedInARowLabelText.text = ScriptLocalization.Days_Played_In_A_Row + " :";
            daysPlayedInARowDaysLabelText.text = ScriptLocalization.Days;
            watchAdAddExpLabelText.text = ScriptLocalization.Exp;

            levelCountText.text = levelInfo.currentLevel.ToString();
            totalExpCountText.text = playerData.GetCurrentExperience().ToString();
            nextlevelExpFill.fillAmount = levelInfo.percentNextLevel;
            nextLevelCollectedText.text = levelInfo.nextLevelCurrentExperience.ToString();
            nextLevelNeededText.text = levelInfo.nextLevelNeededExperience.ToString();
            stoppedZombiesCountText.text = playerData.GetTotalKilledZombies().ToString();

            // totalGameTime is taken as seconds. Hours come from TotalHours, so whole days roll
            // into the hour count, while minutes are only the 0–59 remainder. For example, 90061
            // seconds shows 25 hr and 1 min.
            TimeSpan playTime = TimeSpan.FromSeconds(playerData.totalGameTime);
            var hours = (int) playTime.TotalHours;
            totalPlayTimeHourCountText.text = hours.ToString();
            totalPlayTimeMinuteCountText.text = playTime.Minutes.ToString();
            // The stored streak is shown one higher, so a stored 0 appears as 1 day.
            daysPlayedInARowCountText.text = (playerData.playedDaysInARow + 1).ToString();
            watchAdAddExpCountText.text = "+" + experiencePerAdVideo;
        }

        /// <summary>
        /// Clearing raycastTarget as well as interactable also stops each button's Image from
        /// catching raycasts while the board is disabled.
        /// </summary>
        public void UpdateButtons(bool enable) {
            leaderboardButton.interactable = enable;
            achievementButton.interactable = enable;
            watchAdButton.interactable = enable;

            leaderboardButton.GetComponent<Image>().raycastTarget = enable;
            achievementButton.GetComponent<Image>().raycastTarget = enable;
            watchAdButton.GetComponent<Image>().raycastTarget = enable;
        }

        private void RewardedAdSuccess() {
            DataManager.PlayerData.currentExperience += experiencePerAdVideo;
            DataManager.SavePlayerData();
            UpdateView();
        }

        public void LeaderboardButtonTapped()
        {
            AchievementsManager.ShowLeaderboardUI();
        }

        public void AchievementButtonTapped()
        {
            AchievementsManager.ShowAchievements();
        }

        /// <summary>
        /// The callback logs the outcome either way, but experience is granted only when success is
        /// true.
        /// </summary>
        public void WatchAdButtonTapped() {
            AdManager.ShowRewardedAd((success) =>
            {
                if (success) {
                    AnalyticsManager.LogAdStatus("Chalkboard_ShowRewardedAd", "Success");
                    RewardedAdSuccess();
                }
                else {
                    AnalyticsManager.LogAdStatus("Chalkboard_ShowRewardedAd", "Failed");
                }
            });
        }

        /// <summary>
        /// Calls 1 to 21 only raise the counter. The 22nd call finds it at 21, which is above 20,
        /// so it grants ten times experiencePerAdVideo, saves, refreshes the board and resets the
        /// counter to 0.
        /// </summary>
        public void AddExpForDevelopers()
        {
            if (developersNumberOfTapps > 20) {
                DataManager.PlayerData.currentExperience += experiencePerAdVideo * 10;
                DataManager.SavePlayerData();
                UpdateView();
                developersNumberOfTapps = 0;
            }
            else developersNumberOfTapps++;
        }
    }
}
