/*
 * Turns game events into achievement and leaderboard reports through the NPBinding.GameServices
 * plugin. Gameplay code calls the public event methods with counts or flags, and each one checks a
 * fixed threshold. When the threshold is met, it passes an achievement id to СompleteAchievement,
 * which reports 100 percent progress only if the local user is authenticated and the service says
 * the achievement is not yet completed. Leaderboard scores take a parallel route through
 * ReportScoreWithGlobalId, with ids built from templates plus a difficulty suffix. Every report is
 * dropped while no user is authenticated, and sign-in, sign-out and report results only reach the
 * log.
 */
#region Using Directives

using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

#endregion

namespace LORRETEC.Core.Managers
{
    public class AchievementsManager : MonoBehaviour
    {
        /// <summary>
        /// Reads error only in the failure branch, so a successful sign-out logs a single line.
        /// </summary>
        private LocalUser.SignOutCompletion m_signoutCompletion = (status, error) =>
        {
            if (status)
            {
                Debug.Log("Local user is signed out successfully!");
            }
            else
            {
                Debug.Log("Request to signout local user failed.");
                Debug.Log(string.Format("Error= {0}.", error.GetPrintableString()));
            }
        };

        /// <summary>
        /// Runs whenever the leaderboard view closes and logs the error text whether or not one was
        /// given.
        /// </summary>
        private GameServices.GameServiceViewClosed m_leaderboardClosedCallback = (error) =>
        {
            Debug.Log("Leaderboard view dismissed.");
            Debug.Log(string.Format("Error= {0}.", error.GetPrintableString()));
        };

        /// <summary>
        /// Logs only when the closed view hands back a non-empty error, so a normal close stays
        /// silent.
        /// </summary>
        private GameServices.GameServiceViewClosed m_achievementsViewCompleteCallback = (error) =>
        {
            if (!string.IsNullOrEmpty(error)) Debug.LogWarning("NPBinding.GameServices.ShowAchievementsUI: " + error.GetPrintableString());
        };

        /// <summary>
        /// Each value is passed unchanged as a global id to the plugin, so changing a string
        /// changes which achievement gets reported.
        /// </summary>
        private const string DEPLOY_YOUR_FIRST_TOWER = "DEPLOY_YOUR_FIRST_TOWER";
        private const string TAKING_A_BREAK_5 = "TAKING_A_BREAK_5";
        private const string RESCUE_ME_10 = "RESCUE_ME_10";
        private const string PERFECT_HEALTH_30 = "PERFECT_HEALTH_30";
        private const string TOMB_RAIDER_IN_A_ROW_30 = "TOMB_RAIDER_IN_A_ROW_30";
        private const string TEACHERS_PET_3 = "TEACHERS_PET_3";
        private const string ZOMBIE_FRIENDLY = "ZOMBIE_FRIENDLY";
        private const string ONE_OF_A_KIND = "ONE_OF_A_KIND";
        private const string CREDIT_CHECK = "CREDIT_CHECK";
        private const string COINS_1000000_IN_ONE_LEVEL = "COINS_1000000_IN_ONE_LEVEL";
        private const string TAKE_NO_BREAKS_60_MINUTES = "TAKE_NO_BREAKS_60_MINUTES";
        /// <summary>
        /// Filled by UnlockLevel with the level number, for example level 3 gives UNLOCK_LEVEL_3.
        /// </summary>
        private const string UNLOCK_LEVEL_TEMPLATE = "UNLOCK_LEVEL_{0}";
        /// <summary>
        /// Filled with level and difficulty suffix, for example level 3 on Hard gives
        /// LEVEL_3_COMPLETE_HARD.
        /// </summary>
        private const string COMPLETE_LEVEL_TEMPLATE = "LEVEL_{0}_COMPLETE_{1}";
        private const string GRADUATED_CAMPAIGN_COMPLETE = "GRADUATED_CAMPAIGN_COMPLETE";

        private const string TOWER_PENCIL_1000000_SHOT = "TOWER_PENCIL_1000000_SHOT";
        private const string TOWER_SODA_1000000_SHOT = "TOWER_SODA_1000000_SHOT";
        private const string TOWER_GLOBE_50000000_SHOT = "TOWER_GLOBE_50000000_SHOT";
        private const string TOWER_LASER_1000000_SHOT = "TOWER_LASER_1000000_SHOT";
        private const string TOWER_COFFEE_1000000_SHOT = "TOWER_COFFEE_1000000_SHOT";
        private const string TOWER_GLUE_1000000_SHOT = "TOWER_GLUE_1000000_SHOT";
        private const string TOWER_BEAKER_1000000_SHOT = "TOWER_BEAKER_1000000_SHOT";
        private const string TOWER_CELL_1000000_SHOT = "TOWER_CELL_1000000_SHOT";
        private const string TOWER_PVC_1000000_SHOT = "TOWER_PVC_1000000_SHOT";
        private const string TOWER_TACK_1000000_SHOT = "TOWER_TACK_1000000_SHOT";
        /// <summary>
        /// Threshold shared by TowerShotsCreated and CoinsEarned, so changing it moves both
        /// achievements.
        /// </summary>
        private const int TOWER_SHOT_COUNT = 1000000;

        private const string ATTENDANCE_30_DAYS = "ATTENDANCE_30_DAYS";
        private const string ATTENDANCE_45_DAYS = "ATTENDANCE_45_DAYS";
        private const string ATTENDANCE_60_DAYS = "ATTENDANCE_60_DAYS";

        private const string SOCIAL_FACEBOOK = "SOCIAL_FACEBOOK";
        private const string SOCIAL_TWITTER = "SOCIAL_TWITTER";
        private const string SOCIAL_INSTAGRAM = "SOCIAL_INSTAGRAM";
        /// <summary>
        /// Progress percentage sent with every achievement report; a full 100 marks the achievement
        /// as completed in one call.
        /// </summary>
        private const float ACHIEVEMENT_COMPLETED_SCORE = 100.0f;

        /// <summary>
        /// Main leaderboard id per difficulty, for example SCHOOL_DEFENDER_NORMAL.
        /// </summary>
        private const string SCHOOL_DEFENDER = "SCHOOL_DEFENDER_{0}";
        /// <summary>
        /// Per-level leaderboard id, for example level 5 on ZombiED gives LEVEL_5_DEFENDER_ZOMBIED.
        /// </summary>
        private const string LEVEL_LEADERBOARD_TEMPLATE = "LEVEL_{0}_DEFENDER_{1}";



        #region Properties

        public bool IsAuthenticated
        {
            get
            {
                // Read live from the plugin on each access, so it reflects sign-in as soon as the
                // plugin updates its local user.
                return NPBinding.GameServices.LocalUser.IsAuthenticated;
            }
        }

        public bool IsGameServicesAvailable
        {
            get
            {
                return NPBinding.GameServices.IsAvailable();
            }
        }

        public LocalUser LocalUser
        {
            get
            {
                return NPBinding.GameServices.LocalUser;
            }
        }

        public DataManager DataManager
        {
            get
            {
                return GameManager.Instance.DataManager;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Attempts sign-in only when the platform reports game services as available; otherwise no
        /// user is ever authenticated and all reports are skipped.
        /// </summary>
        public void Initialize()
        {
            if (IsGameServicesAvailable)
            {
                SignIn();
            }
        }

        public void SignIn()
        {
            // The outcome is only logged, with no retry, so the authenticated state changes only
            // when the plugin completes this request.
            NPBinding.GameServices.LocalUser.Authenticate((_success, _error) =>
            {
                if (_success)
                {
                    Debug.Log("Sign-In Successfully");
                    Debug.Log("Local User Details : " + LocalUser.ToString());
                }
                else
                {
                    Debug.Log("Sign-In Failed with error:" + _error);
                }
            });
        }

        public void SignOut()
        {
            // Skips the plugin call when no user is signed in, so m_signoutCompletion runs only
            // for real sign-out attempts.
            if (IsAuthenticated)
            {
                NPBinding.GameServices.LocalUser.SignOut(m_signoutCompletion);
            }
        }

        public void ShowLeaderboardUI()
        {
            // SignIn if not yet authenticate
            if (!IsAuthenticated)
            {
                // SignIn only starts authentication, and the view below is requested right away
                // without waiting for its callback.
                SignIn();
            }

            // No specific leaderboard id is passed, and the time scope is all-time.
            NPBinding.GameServices.ShowLeaderboardUIWithID(null, eLeaderboardTimeScope.ALL_TIME, m_leaderboardClosedCallback);
        }

        /// <summary>
        /// Sends two scores per call. For level 4 on Hard, levelStoppedZombies goes to
        /// LEVEL_4_DEFENDER_HARD and totalStoppedZombies goes to SCHOOL_DEFENDER_HARD.
        /// </summary>
        public void UpdateLeaderboardScore(int level, LORRETEC.Core.Models.GameDifficultyType gameDifficulty, int levelStoppedZombies, int totalStoppedZombies)
        {
            ReportScoreWithGlobalId(GetLeaderboardForLevel(level, gameDifficulty), levelStoppedZombies);
            ReportScoreWithGlobalId(GetMainLeaderboard(gameDifficulty), totalStoppedZombies);
        }

        public void ShowAchievements()
        {
            // SignIn if not yet authenticate
            if (!IsAuthenticated)
            {
                SignIn();
            }

            NPBinding.GameServices.ShowAchievementsUI(m_achievementsViewCompleteCallback);
        }

        public void UnlockLevel(int level)
        {
            // Starts at 2 because level 1 has no unlock achievement. Level 4 reports
            // UNLOCK_LEVEL_2, 3 and 4, which catches up any earlier unlocks. Levels below 2 report
            // nothing, and ids already completed are filtered out in СompleteAchievement.
            for (var i = 2; i <= level; i++)
            {
                СompleteAchievement(string.Format(UNLOCK_LEVEL_TEMPLATE, i));
            }
        }

        public void CompleteLevel(int level, LORRETEC.Core.Models.GameDifficultyType gameDifficulty)
        {
            // The difficulty goes through GetDifficultyPart, so the suffix matches the leaderboard
            // ids for the same difficulty.
            СompleteAchievement(string.Format(COMPLETE_LEVEL_TEMPLATE, level, GetDifficultyPart(gameDifficulty)));
        }

        public void CompleteCampaignMode()
        {
            СompleteAchievement(GRADUATED_CAMPAIGN_COMPLETE);
        }

        public void TowerShotsCreated(LORRETEC.Game.Model.TowerType towerType, int shotCount)
        {
            // The check is inclusive: exactly 1000000 shots qualifies, 999999 does not.
            if (shotCount >= TOWER_SHOT_COUNT)
            {
                СompleteAchievement(GetTowerShotAchievementId(towerType));
            }
        }

        public void TwitterTapped()
        {
            СompleteAchievement(SOCIAL_TWITTER);
        }

        public void FacebookTapped()
        {
            СompleteAchievement(SOCIAL_FACEBOOK);
        }

        public void InstagramTapped()
        {
            СompleteAchievement(SOCIAL_INSTAGRAM);
        }

        public void CreditTapped()
        {
            СompleteAchievement(CREDIT_CHECK);
        }

        /// <summary>
        /// The dictionary is keyed by tower type, so Count is the number of distinct types built,
        /// not towers. A null dictionary makes Any throw ArgumentNullException.
        /// </summary>
        public void BuiltTowers(System.Collections.Generic.Dictionary<LORRETEC.Game.Model.TowerType, int> builtTowers, bool isGameOver)
        {
            // With nothing built, the only possible award is ZOMBIE_FRIENDLY at game over. The
            // early return keeps DEPLOY_YOUR_FIRST_TOWER from being reported.
            if (!builtTowers.Any())
            {
                if (isGameOver)
                {
                    СompleteAchievement(ZOMBIE_FRIENDLY);
                }
                return;
            }

            СompleteAchievement(DEPLOY_YOUR_FIRST_TOWER);

            // One key at game over means every tower built was of a single type, even if several
            // towers of that type were placed.
            if (builtTowers.Count == 1 && isGameOver)
            {
                СompleteAchievement(ONE_OF_A_KIND);
            }

        }

        public void PausedTimes(int pauses)
        {
            // Inclusive: the fifth pause qualifies.
            if (pauses >= 5)
            {
                СompleteAchievement(TAKING_A_BREAK_5);
            }
        }

        public void HealthPackUsed(int numberOfUsingHealthPack)
        {
            // Inclusive: ten or more health pack uses qualify.
            if (numberOfUsingHealthPack >= 10)
            {
                СompleteAchievement(RESCUE_ME_10);
            }
        }

        public void SurvivedWavesWithoutLosingAnyHealth(int wavesWithoutHealthLosing)
        {
            // Inclusive: 30 or more waves without health loss qualify.
            if (wavesWithoutHealthLosing >= 30)
            {
                СompleteAchievement(PERFECT_HEALTH_30);
            }
        }

        public void TappedOnTombStonesInARow(int tappedOnTombInARow)
        {
            // Inclusive: 30 or more tombstones tapped in a row qualify.
            if (tappedOnTombInARow >= 30)
            {
                СompleteAchievement(TOMB_RAIDER_IN_A_ROW_30);
            }
        }

        public void TowerUpgraded(int maxLevel)
        {
            // Strictly greater: a tower at level 3 does not qualify and level 4 does.
            if (maxLevel > 3)
            {
                СompleteAchievement(TEACHERS_PET_3);
            }
        }

        public void CoinsEarned(int earnedCoins)
        {
            // Reuses the tower shot constant, so 1000000 coins earned qualifies.
            if (earnedCoins >= TOWER_SHOT_COUNT)
            {
                СompleteAchievement(COINS_1000000_IN_ONE_LEVEL);
            }
        }

        public void TakedNoBreaks(int minutes)
        {
            // Inclusive: 60 or more minutes without a break qualifies.
            if (minutes >= 60)
            {
                СompleteAchievement(TAKE_NO_BREAKS_60_MINUTES);
            }
        }

        public void PlayedDaysInARow(int days)
        {
            // The three checks are independent, so 60 days reports all three ids. Ones already
            // completed are skipped later.
            if (days >= 30)
            {
                СompleteAchievement(ATTENDANCE_30_DAYS);
            }

            if (days >= 45)
            {
                СompleteAchievement(ATTENDANCE_45_DAYS);
            }

            if (days >= 60)
            {
                СompleteAchievement(ATTENDANCE_60_DAYS);
            }
        }

        /// <summary>
        /// Single gate for all achievement reports: nothing is sent while signed out, and
        /// already-completed ids are not resent.
        /// </summary>
        private void СompleteAchievement(string globalId)
        {
            if (!IsAuthenticated)
            {
                return;
            }

            Debug.Log("AchievementsManager -> СompleteAchievement:" + globalId);
            // The completed check happens before sending, which keeps repeated event calls from
            // flooding the service with reports.
            if (!IsAchievementCompleted(globalId))
            {
                Debug.Log("AchievementsManager -> ReportProgressWithGlobalID:" + globalId);
                NPBinding.GameServices.ReportProgressWithGlobalID(globalId, ACHIEVEMENT_COMPLETED_SCORE, ReportAchievementCallback);
            }
        }

        private bool IsAchievementCompleted(string globalId)
        {
            // Builds an achievement object from the id and reads its Completed flag, so the answer
            // depends on the state the plugin holds for that id.
            return NPBinding.GameServices.CreateAchievementWithGlobalID(globalId).Completed;
        }

        /// <summary>
        /// Shared callback for every achievement report; results are only logged and failures are
        /// not retried.
        /// </summary>
        private void ReportAchievementCallback(bool status, string error)
        {
            if (status)
            {
                Debug.Log("AchievementsManager -> Request to report progress of achievement finished successfully.");
            }
            else
            {
                Debug.Log("AchievementsManager -> Request to report progress of achievement failed: " + error.GetPrintableString());
            }
        }

        private void ReportScoreWithGlobalId(string leaderboardId, long score)
        {
            // Scores reported while signed out are dropped, not queued.
            if (!IsAuthenticated)
            {
                return;
            }

            // The int scores from UpdateLeaderboardScore widen to long here.
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardId, score, ReportScoreCallback);
        }

        private void ReportScoreCallback(bool success, string error)
        {
            if (success)
            {
                Debug.Log("AchievementsManager -> Request to report score to leaderboard finished successfully.");
            }
            else
            {
                Debug.Log("AchievementsManager -> Request to report score to leaderboard failed.: " + error.GetPrintableString());
            }
        }

        /// <summary>
        /// Maps each listed tower type to its shot achievement id; Electric maps to the globe id.
        /// Any unlisted type gets an empty string.
        /// </summary>
        private string GetTowerShotAchievementId(LORRETEC.Game.Model.TowerType towerType)
        {
            switch (towerType)
            {
                case LORRETEC.Game.Model.TowerType.Coffee:
                    return TOWER_COFFEE_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Electric:
                    return TOWER_GLOBE_50000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Beaker:
                    return TOWER_BEAKER_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Laser:
                    return TOWER_LASER_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Pencil:
                    return TOWER_PENCIL_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Soda:
                    return TOWER_SODA_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Tack:
                    return TOWER_TACK_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Cell:
                    return TOWER_CELL_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.PVC:
                    return TOWER_PVC_1000000_SHOT;
                case LORRETEC.Game.Model.TowerType.Glue:
                    return TOWER_GLUE_1000000_SHOT;
                default:
                    return string.Empty;
            }
        }

        private string GetLeaderboardForLevel(int level, LORRETEC.Core.Models.GameDifficultyType gameDifficulty)
        {
            return string.Format(LEVEL_LEADERBOARD_TEMPLATE, level, GetDifficultyPart(gameDifficulty));
        }

        private string GetMainLeaderboard(LORRETEC.Core.Models.GameDifficultyType gameDifficulty)
        {
            return string.Format(SCHOOL_DEFENDER, GetDifficultyPart(gameDifficulty));
        }

        /// <summary>
        /// Supplies the suffix for level completion and leaderboard ids. Any value not listed falls
        /// back to EASY, so it shares the Easy ids.
        /// </summary>
        private string GetDifficultyPart(LORRETEC.Core.Models.GameDifficultyType gameDifficulty)
        {
            switch (gameDifficulty)
            {
                case LORRETEC.Core.Models.GameDifficultyType.Easy:
                    return "EASY";
                case LORRETEC.Core.Models.GameDifficultyType.Normal:
                    return "NORMAL";
                case LORRETEC.Core.Models.GameDifficultyType.Hard:
                    return "HARD";
                case LORRETEC.Core.Models.GameDifficultyType.ZombiED:
                    return "ZOMBIED";
                default:
                    return "EASY";
            }
        }
        #endregion

    }
}
