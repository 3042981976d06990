/*
 * Runs the daily bonus popup. SetControllerData picks today's streak day from the saved
 * consecutive-day count, works out the level-scaled rewards into instance fields and draws the
 * five day tiles. A successful rewarded ad doubles those pending amounts and redraws the view.
 * Tapping collect adds the amounts to the player data, saves, plays the day's clip and closes
 * through the stored navigation item and callback. SetControllerData must be called first, because
 * both buttons read only the fields it fills.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.View.Menu;
using I2.Loc;
using System;
using LORRETEC.Game.Effects;

namespace LORRETEC.Ui.Controllers.Menu
{
    public class DailyRewardViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/DailyRewardViewController";

        /// <summary>
        /// Length of the streak cycle. UpdateView indexes dayViews from 0 up to this value minus
        /// one, so the array needs at least this many entries.
        /// </summary>
        private const int MAX_DAYS_BONUS_IN_A_ROW = 5;
        /// <summary>
        /// Formats a reward amount; for example 150 is shown as "+150".
        /// </summary>
        private const string REWARD_TEXT_TEMPLATE = "+{0}";

        [Header("Main")]
        public Text titleText;
        public Text getRewardButtonText;
        public RewardDayView[] dayViews;
        public Text day1GoldRewardText;
        public Text day2HealthRewardText;
        public Text day3ExpRewardText;
        public Text day4GoldRewardText;
        public Text day4HealthRewardText;
        public Text day5GoldRewardText;
        public Text day5HealthRewardText;
        public Text day5ExpRewardText;
        public GameObject watchAdButtonActiveContainer;
        public GameObject watchAdButtonInactiveContainer;

        [Header("Rewards")]
        public int day1GoldReward;
        public int day2HealthPackAmountReward;
        public int day3ExpReward;
        public int day4GoldReward;
        public int day4HealthPackAmountReward;
        public int day5GoldReward;
        public int day5HealthPackAmountReward;
        public int day5ExpReward;
        /// <summary>
        /// Percent added per player level to gold and experience only. For example, 2 at level 10
        /// gives a factor of 1.2.
        /// </summary>
        public float percentageIncreasePerLevel;

        /// <summary>
        /// Set after a successful ad. UpdateView uses it to swap the active ad button for its
        /// inactive container.
        /// </summary>
        private bool adWatched;
        private int currentGoldReward;
        private int currentExpReward;
        private int currentHealthPackAmountReward;
        private int currentDay;
        private NavigationItem self;
        private AudioClip rewardClip;
        private Action closeAction;

        private NavigationManager NavigationManager => GameManager.Instance.NavigationManager;

        private DataManager DataManager => GameManager.Instance.DataManager;

        private AdManager AdManager => GameManager.Instance.AdManager;

        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        private GameSoundEffectHolder GameSoundEffects => GameManager.Instance.DataManager.GetGameSound();

        private AnalyticsManager AnalyticsManager => GameManager.Instance.AnalyticsManager;

        public void SetControllerData(NavigationItem self, Action closeAction)
        {
            this.self = self;
            this.closeAction = closeAction;
            adWatched = false;
            // Maps the streak count onto days 1 to 5. A count of 0 gives day 1, 4 gives day 5, and
            // 5 wraps back to day 1.
            currentDay = DataManager.PlayerData.playedDaysInARow % MAX_DAYS_BONUS_IN_A_ROW + 1;
            switch (currentDay)
            {
                case 1:
                    GenerateCurrentReward(day1GoldReward, 0, 0);
                    rewardClip = GameSoundEffects.dailyBonusCoins;
                    break;
                case 2:
                    GenerateCurrentReward(0, 0, day2HealthPackAmountReward);
                    rewardClip = GameSoundEffects.dailyBonusHealth;
                    break;
                case 3:
                    GenerateCurrentReward(0, day3ExpReward, 0);
                    rewardClip = GameSoundEffects.dailyBonusXp;
                    break;
                case 4:
                    GenerateCurrentReward(day4GoldReward, 0, day4HealthPackAmountReward);
                    rewardClip = GameSoundEffects.dailyBonusCollectAll;
                    break;
                case 5:
                    GenerateCurrentReward(day5GoldReward, day5ExpReward, day5HealthPackAmountReward);
                    rewardClip = GameSoundEffects.dailyBonusCollectAll;
                    break;
            }
            // Runs after the rewards are computed, so the texts show the scaled amounts.
            UpdateView();
        }

        private void GenerateCurrentReward(int goldReward, int expReward, int healthReward)
        {
            // percentageIncreasePerLevel is a float, so the division is not truncated. For
            // example, 3 percent at level 7 gives 1 + 21/100 = 1.21.
            float levelFactor = 1 + percentageIncreasePerLevel * DataManager.PlayerData.GetLevel() / 100;
            // Rounds to the nearest whole amount. For example, 100 gold at a factor of 1.21
            // becomes 121.
            currentGoldReward = Mathf.RoundToInt(goldReward * levelFactor);
            currentExpReward = Mathf.RoundToInt(expReward * levelFactor);
            // Health packs are passed through unscaled, whatever the player's level.
            currentHealthPackAmountReward = healthReward;
        }

        private void UpdateView()
        {
            titleText.text = ScriptLocalization.DAILY_REWARD;
            getRewardButtonText.text = ScriptLocalization.COLLECT;
            watchAdButtonActiveContainer.SetActive(!adWatched);
            watchAdButtonInactiveContainer.SetActive(adWatched);

            // Days before the current one show as complete, the current day as active, and later
            // days as locked.
            for (int i = 0; i < MAX_DAYS_BONUS_IN_A_ROW; i++)
            {
                // This local shadows the field, so the comparisons below use this.currentDay for
                // the streak day.
                int currentDay = i + 1;
                dayViews[i].dayText.text = ScriptLocalization.DAY + " " + currentDay;
                dayViews[i].activeContainer.SetActive(currentDay == this.currentDay);
                dayViews[i].lockedContainer.SetActive(currentDay > this.currentDay);
                dayViews[i].completeContainer.SetActive(currentDay < this.currentDay);
            }

            // Only the current day's reward texts are written. The other tiles keep whatever text
            // they already hold.
            switch (currentDay)
            {
                case 1:
                    day1GoldRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentGoldReward);
                    break;
                case 2:
                    day2HealthRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentHealthPackAmountReward);
                    break;
                case 3:
                    day3ExpRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentExpReward);
                    break;
                case 4:
                    day4GoldRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentGoldReward);
                    day4HealthRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentHealthPackAmountReward);
                    break;
                case 5:
                    day5GoldRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentGoldReward);
                    day5HealthRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentHealthPackAmountReward);
                    day5ExpRewardText.text = string.Format(REWARD_TEXT_TEMPLATE, currentExpReward);
                    break;
            }
        }

        private void RedeemReward()
        {
            // Adds the pending amounts as they stand, so doubled values are credited if the ad
            // succeeded.
            DataManager.PlayerData.currentExperience += currentExpReward;
            DataManager.PlayerData.playerBackpack.gold += currentGoldReward;
            DataManager.PlayerData.playerBackpack.healthPacksCount += currentHealthPackAmountReward;
            // Set before SavePlayerData so the flag is saved together with the credited rewards.
            DataManager.PlayerData.dailyRewardBonusReceived = true;
            DataManager.SavePlayerData();
            SoundManager.PlayUISound(rewardClip, true);
            Close();
        }

        private void AdWatched()
        {
            adWatched = true;
            // Doubles the already level-scaled values. For example, 121 gold becomes 242, and the
            // redraw below shows the new amounts.
            currentExpReward = currentExpReward * 2;
            currentGoldReward = currentGoldReward * 2;
            currentHealthPackAmountReward = currentHealthPackAmountReward * 2;
            UpdateView();
        }

        private void Close()
        {
            // The callback runs before the item is hidden. The null-conditional call lets Close
            // work when no callback was given.
            closeAction?.Invoke();
            NavigationManager.HideNavigationItem(self);
        }

        public void WatchAdButtonTapped()
        {
            // The ad manager reports a success flag. Only success doubles the rewards, while
            // failure is logged and leaves the amounts unchanged.
            AdManager.ShowRewardedAd(success =>
            {
                if (success)
                {
                    AnalyticsManager.LogAdStatus("DailyReward_ShowRewardedAd", "Success");
                    AdWatched();
                }
                else
                {
                    AnalyticsManager.LogAdStatus("DailyReward_ShowRewardedAd", "Failed");
                }
            });
        }

        public void GetRewardButtonTapped()
        {
            // Collecting works whether or not an ad was watched, and it closes the popup.
            RedeemReward();
        }
    }

}
