/*
 * After 31 taps on this object, marks the lowest-numbered locked campaign level as completed with
 * a random star count, records completion achievements for it on all four difficulties, saves, and
 * reports the result in a modal info view. The tap counter is kept in memory and restarts after
 * each trigger.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Game.MainMenu
{
    [RequireComponent(typeof(TouchListener))]
    public class UnlockNextCampaignLevelTappableObject : MonoBehaviour
    {
        private TouchListener touchListener;
        private int developersNumberOfTapps;

        private NavigationManager NavigationManager => GameManager.Instance.NavigationManager;
        private DataManager DataManager => GameManager.Instance.DataManager;
        private AchievementsManager AchievementsManager => GameManager.Instance.AchievementsManager;

        private void Awake()
        {
            touchListener = GetComponent<TouchListener>();
            developersNumberOfTapps = 0;
        }

        private void OnEnable()
        {
            touchListener.Tapped += TappedHandler;
        }

        private void OnDisable()
        {
            touchListener.Tapped -= TappedHandler;
        }

        private void TappedHandler(object sender, EventArgs e)
        {
            developersNumberOfTapps++;
            // Greater than 30 means the action runs on the 31st tap.
            if (developersNumberOfTapps > 30)
            {
                developersNumberOfTapps = 0;

                UnlockNextLevelAction();
            }
        }

        private void UnlockNextLevelAction()
        {
            // The modal opens before the search, so it appears whether or not a level gets
            // unlocked.
            var item = NavigationManager.Navigate(DebugInfoViewController.ResourcePath, NavigationType.Modal);
            var controller = item.gameObject.GetComponent<DebugInfoViewController>();

            var nextLevel = 0;
            // Scans levels 1 through MAX_CAMPAIGN_LEVEL inclusive; nextLevel stays 0 when none is
            // locked, which keeps the "already unlocked" message.
            for (var i = 1; i <= SceneNames.MAX_CAMPAIGN_LEVEL; i++)
            {
                if (DataManager.PlayerData.GetCampaignLevelStatus(i) == CampaignLevelStatusType.Locked)
                {
                    nextLevel = i;
                    break;
                }
            }

            var text = "All levels are already unlocked!";
            if (nextLevel > 0)
            {
                // The integer Range excludes its upper bound, so stars is 0, 1 or 2, and the
                // stored status is that plus one cast to CampaignLevelStatusType.
                var stars = UnityEngine.Random.Range(0, 3);
                text = string.Format("Level {0} was completed with {1} star(s)", nextLevel, stars);
                DataManager.PlayerData.SetCampaignLevelStatus(nextLevel, (CampaignLevelStatusType)(stars + 1));
                // All four difficulties are recorded before the single save below.
                AchievementsManager.CompleteLevel(nextLevel, GameDifficultyType.Easy);
                AchievementsManager.CompleteLevel(nextLevel, GameDifficultyType.Normal);
                AchievementsManager.CompleteLevel(nextLevel, GameDifficultyType.Hard);
                AchievementsManager.CompleteLevel(nextLevel, GameDifficultyType.ZombiED);
                DataManager.SavePlayerData();
            }

            controller.SetControllerData(item, null, text, true);
        }
    }
}
