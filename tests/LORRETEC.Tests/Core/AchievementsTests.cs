/*
 * Drives AchievementsManager through its public hooks after CoreGame.Start and reads back what
 * reached NPBinding.GameServices: achievement progress and leaderboard scores. Initialize signs
 * in, and hooks report only after it; SignOut stops them again. Counting hooks are called by name
 * through reflection, so one theory covers every threshold. Tower building has its own theory
 * because its result depends on how many kinds were built and on game over.
 */
using System.Collections.Generic;
using System.Linq;
using VoxelBusters.NativePlugins;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Model;

namespace LORRETEC.Tests.Core
{
    public class AchievementsTests
    {
        /// <summary>
        /// Only entries whose progress reached 100 count as reported, so a hook below its threshold
        /// never shows up here.
        /// </summary>
        private static IEnumerable<string> Reported => NPBinding.GameServices.AchievementProgress.Where(p => p.Value >= 100).Select(p => p.Key);

        [Fact]
        public void SignedInHooksReportTheirAchievementsAndScoresGoToTheLevelAndSchoolBoards()
        {
            using var world = new TestWorld();
            AchievementsManager achievements = CoreGame.Start().AchievementsManager;

            achievements.Initialize();
            // Unlocking level 3 reports both UNLOCK_LEVEL_2 and UNLOCK_LEVEL_3, while the last
            // InlineData below shows UnlockLevel(1) reports nothing.
            achievements.UnlockLevel(3);
            achievements.CompleteLevel(2, GameDifficultyType.Hard);
            achievements.TowerShotsCreated(TowerType.Electric, 1000000);
            // The level board key takes the level number and difficulty, here level 4 on ZombiED,
            // and the second score goes to the school board of the same difficulty.
            achievements.UpdateLeaderboardScore(4, GameDifficultyType.ZombiED, 40, 900);

            Assert.True(achievements.IsAuthenticated);
            Assert.Equal(new[] { "LEVEL_2_COMPLETE_HARD", "TOWER_GLOBE_50000000_SHOT", "UNLOCK_LEVEL_2", "UNLOCK_LEVEL_3" }, Reported.OrderBy(id => id));
            Assert.Equal(40, NPBinding.GameServices.LeaderboardScores["LEVEL_4_DEFENDER_ZOMBIED"]);
            Assert.Equal(900, NPBinding.GameServices.LeaderboardScores["SCHOOL_DEFENDER_ZOMBIED"]);
        }

        [Fact]
        public void NothingIsReportedBeforeSignInOrAfterSignOut()
        {
            using var world = new TestWorld();
            AchievementsManager achievements = CoreGame.Start().AchievementsManager;

            // These two calls come before Initialize, and FacebookTapped comes after SignOut, so
            // none of them may leave a progress entry or a score.
            achievements.CreditTapped();
            achievements.UpdateLeaderboardScore(1, GameDifficultyType.Easy, 1, 1);
            achievements.Initialize();
            achievements.SignOut();
            achievements.FacebookTapped();

            Assert.False(achievements.IsAuthenticated);
            Assert.Empty(NPBinding.GameServices.AchievementProgress);
            Assert.Empty(NPBinding.GameServices.LeaderboardScores);
        }

        [Theory]
        [InlineData("PausedTimes", 4, null)]
        [InlineData("PausedTimes", 5, "TAKING_A_BREAK_5")]
        [InlineData("HealthPackUsed", 9, null)]
        [InlineData("HealthPackUsed", 10, "RESCUE_ME_10")]
        [InlineData("SurvivedWavesWithoutLosingAnyHealth", 30, "PERFECT_HEALTH_30")]
        [InlineData("TappedOnTombStonesInARow", 29, null)]
        [InlineData("TappedOnTombStonesInARow", 30, "TOMB_RAIDER_IN_A_ROW_30")]
        [InlineData("TowerUpgraded", 3, null)]
        [InlineData("TowerUpgraded", 4, "TEACHERS_PET_3")]
        [InlineData("CoinsEarned", 999999, null)]
        [InlineData("CoinsEarned", 1000000, "COINS_1000000_IN_ONE_LEVEL")]
        [InlineData("TakedNoBreaks", 59, null)]
        [InlineData("TakedNoBreaks", 60, "TAKE_NO_BREAKS_60_MINUTES")]
        [InlineData("PlayedDaysInARow", 29, null)]
        [InlineData("PlayedDaysInARow", 45, "ATTENDANCE_30_DAYS,ATTENDANCE_45_DAYS")]
        [InlineData("PlayedDaysInARow", 60, "ATTENDANCE_30_DAYS,ATTENDANCE_45_DAYS,ATTENDANCE_60_DAYS")]
        [InlineData("UnlockLevel", 1, null)]
        public void CountingHooksCompleteTheirAchievementAtTheThreshold(string hook, int count, string expected)
        {
            using var world = new TestWorld();
            AchievementsManager achievements = CoreGame.Start().AchievementsManager;
            achievements.Initialize();

            // The hook is looked up by name, so it must be a single public method taking one int;
            // an overloaded or renamed hook throws here instead of failing an assertion.
            typeof(AchievementsManager).GetMethod(hook).Invoke(achievements, new object[] { count });

            // A null expected means nothing was reported; a comma list is compared sorted, so
            // PlayedDaysInARow at 60 must report all three attendance steps at once.
            Assert.Equal(expected?.Split(',') ?? new string[0], Reported.OrderBy(id => id));
        }

        [Theory]
        [InlineData(0, true, "ZOMBIE_FRIENDLY")]
        [InlineData(0, false, "")]
        [InlineData(1, true, "DEPLOY_YOUR_FIRST_TOWER,ONE_OF_A_KIND")]
        [InlineData(1, false, "DEPLOY_YOUR_FIRST_TOWER")]
        [InlineData(2, true, "DEPLOY_YOUR_FIRST_TOWER")]
        public void BuiltTowersRewardsNoneOneOrAnyTowerKinds(int kinds, bool isGameOver, string expected)
        {
            using var world = new TestWorld();
            AchievementsManager achievements = CoreGame.Start().AchievementsManager;
            achievements.Initialize();
            var built = new Dictionary<TowerType, int>();
            // kinds 0 builds nothing, 1 builds three Pencil towers and 2 adds one Glue tower. No
            // towers at game over gives ZOMBIE_FRIENDLY, a single kind adds ONE_OF_A_KIND only at
            // game over, and two kinds give only the first-tower achievement.
            if (kinds > 0) built[TowerType.Pencil] = 3;
            if (kinds > 1) built[TowerType.Glue] = 1;

            achievements.BuiltTowers(built, isGameOver);

            // RemoveEmptyEntries turns the "" case into an empty array, so it matches nothing
            // reported.
            Assert.Equal(expected.Split(',', System.StringSplitOptions.RemoveEmptyEntries), Reported.OrderBy(id => id));
        }
    }
}
