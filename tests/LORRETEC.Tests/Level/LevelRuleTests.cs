/*
 * Checks the level rules end to end through LevelWorld. Each test builds a level whose settings
 * are changed through the configure callback, which runs before the assets and scene are built.
 * The test then plays the level as a player would, through the HUD, pause menu, shop and popup
 * views. It advances the engine with RunUntil or Engine.Run and asserts on the controller, player
 * data, session and the views found in the scene. The TestWorld in each using declaration is
 * disposed when its test returns.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.View.Game;
using static LORRETEC.Tests.Level.LevelWorld;

namespace LORRETEC.Tests.Level
{
    /// <summary>The rules and branches the level jobs rest on.</summary>
    public class LevelRuleTests
    {
        /// <summary>
        /// Two enemies escape per wave. At 50 each they deal exactly 100 damage, and at 51 they
        /// deal 102. Only the second case is expected to end the level, so health that reaches
        /// exactly zero does not lose.
        /// </summary>
        [Theory]
        [InlineData(50, false)]
        [InlineData(51, true)]
        public void OnlyHealthBelowZeroLosesAndALostWaveIsNotCounted(int damage, bool lost)
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w => w.DamageWhenEscape = damage);

            // kill: false lets every enemy walk out, so the wave's outcome depends only on the
            // escape damage.
            world.PlayWave(kill: false);

            // A lost wave leaves the wave number at 1, records no best round and gives no
            // experience. A survived wave moves to wave 2, stores round 1 and gives 1 experience.
            Assert.Equal(lost, Find<GameOverViewController>() != null);
            Assert.Equal(lost ? 1 : 2, world.Controller.CurrentWave);
            Assert.Equal(lost ? 0 : 1, world.PlayerData.GetMaxRound(2));
            Assert.Equal(lost ? 0f : 1f, world.PlayerData.currentExperience);
        }

        [Fact]
        public void LowHealthAmbienceStartsBelowTwentyAndSurvivalLossShowsTheSurvivalView()
        {
            using var test = new TestWorld();
            // Three enemies at 45 each: with the starting health of 100 implied by the first test,
            // the second escape leaves 10, which is below 20, and the third takes health below
            // zero.
            LevelWorld world = StartSurvival(4, configure: w => { w.DamageWhenEscape = 45; w.EnemiesPerWave = 3; });
            world.PlayerData.SetMaxRound(4, 7);
            // The ambience source is a private field of the sound manager, read by reflection.
            AudioSource ambience = Get<AudioSource>(world.Game.SoundManager, "ambienceSource");

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Controller.Health < 20, 10));
            Assert.Equal(world.Game.DataManager.GetGameSound().lowHealthAudio, ambience.clip);
            Assert.True(ambience.isPlaying);

            Assert.True(RunUntil(() => Find<GameOverViewController>() != null, 10));
            GameOverViewController gameOver = Find<GameOverViewController>();
            GameOverSurvivalView survival = Get<GameOverSurvivalView>(gameOver, "survivalView");
            Assert.True(survival.gameObject.activeSelf);
            // The current round is the one just lost. The highest round is the best of 7 stored
            // before the level loaded.
            Assert.Equal("1", survival.currentRoundNumberText.text);
            Assert.Equal("7", survival.highestRoundNumberText.text);
        }

        /// <summary>
        /// The expected maxima are the default EnemyHealth of 10 times 1, 1.1, 1.25 and 1.5. They
        /// are compared to 3 decimal places.
        /// </summary>
        [Theory]
        [InlineData(GameDifficultyType.Easy, 10f)]
        [InlineData(GameDifficultyType.Normal, 11f)]
        [InlineData(GameDifficultyType.Hard, 12.5f)]
        [InlineData(GameDifficultyType.ZombiED, 15f)]
        public void DifficultySetsEnemyHealth(GameDifficultyType difficulty, float health)
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, difficulty);

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Count > 0, 5));
            Assert.Equal(health, world.Enemies[0].GetHealth().maxHealth, 3);
        }

        [Theory]
        [InlineData(GameModeType.Campaign)]
        [InlineData(GameModeType.Survival)]
        public void LevelPlaysItsModesMusicAndScalesEscapeDamageByTheHealthBar(GameModeType mode)
        {
            using var test = new TestWorld();
            // ExtendScene runs when the scene is built, so both health bar values are 200 before
            // the level starts.
            LevelWorld world = Prepare(w => w.ExtendScene += level => level.level.healthBarValueCampaign = level.level.healthBarValueSurvival = 200);
            world.LoadLevel(mode, 2, GameDifficultyType.Easy);
            AudioClip music = mode == GameModeType.Campaign ? world.Scene.campaignLevelMusic : world.Scene.survivalLevelMusic;
            Assert.Equal(music, world.Game.SoundManager.GetCurrentMusicClip());

            world.PlayWave(kill: false);
            // Two escapes at 10 each are 20 damage. The expected 90 means that, against a
            // 200-point bar, they cost 10 from the starting 100.
            Assert.Equal(90f, world.Controller.Health);
        }

        [Fact]
        public void WaveStartsOnceAndEndsOnlyAfterSpawningEnds()
        {
            using var test = new TestWorld();
            // At 0.2 units a second, a 20-long path takes 100 seconds to walk, so no enemy escapes
            // while the test runs.
            LevelWorld world = StartCampaign(2, configure: w => { w.EnemySpeed = 0.2f; w.PathLength = 20; });

            world.View.StartWaveButtonTapped();
            // The second tap must not start another wave; the count of living enemies below shows
            // that it did not.
            world.View.StartWaveButtonTapped();
            Assert.False(Get<Button>(world.View, "startZombieWaveButton").gameObject.activeSelf);
            Assert.True(RunUntil(() => world.Enemies.Count == 1, 5));
            KillEnemy(world.Enemies[0]);
            // The wave is not over while enemies are still due to spawn, even with no enemy alive.
            Assert.False(world.Controller.IsNextWaveReady());

            Assert.True(RunUntil(() => world.Enemies.Any(e => !e.GetHealth().IsDead), 5));
            Engine.Run(3f);
            // Three seconds after the second enemy appears there is still only one living enemy,
            // so only one wave's two enemies were spawned.
            Assert.Equal(1, world.Enemies.Count(e => !e.GetHealth().IsDead));
            world.Enemies.Where(e => !e.GetHealth().IsDead).ToList().ForEach(KillEnemy);
            Assert.True(world.Controller.IsNextWaveReady());
            // Two kills at the default DeathReward of 10.
            Assert.Equal(20, world.Session.levelGameplayData.earnedCoins);
        }

        [Fact]
        public void TurningAutostartOffStopsTheCountdown()
        {
            using var test = new TestWorld();
            LevelWorld world = Prepare();
            world.PlayerData.SetAutostartOption(GameDifficultyType.Easy, true);
            world.LoadLevel(GameModeType.Campaign, 2, GameDifficultyType.Easy);
            world.PlayWave();
            // With autostart on, the countdown to the next wave shows 30 seconds.
            Assert.Equal("30", Get<Text>(world.View, "startZombieWaveTimerText").text);

            world.View.PauseButtonTapped();
            // The pause menu's button turns autostart off; the timer text then clears.
            Find<PauseMenuViewController>().AutoStartOnButtonTapped();
            Find<PauseMenuViewController>().ResumeButtonTapped();
            Engine.Run(1f);
            Assert.Equal(string.Empty, Get<Text>(world.View, "startZombieWaveTimerText").text);
            Engine.Run(31f);
            // After 31 more seconds the next wave is still waiting, so no countdown started it.
            Assert.True(world.Controller.IsNextWaveReady());
        }

        [Theory]
        [InlineData(CarePackageRewardType.Experience)]
        [InlineData(CarePackageRewardType.Gold)]
        [InlineData(CarePackageRewardType.Health)]
        public void CarePackageRewardsAndTheNextPackage(CarePackageRewardType type)
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w =>
            {
                // The level has three waves so that a second wave can show the next package.
                // Escape damage of 30 from two enemies leaves health at 40.
                w.CampaignWaves = 3;
                w.DamageWhenEscape = 30;
                w.CarePackages.Add(new CarePackageDescriptor { experienceRewardValue = 10, goldRewardValue = 100, healthRewardValue = 20 });
                w.CarePackages.Add(new CarePackageDescriptor { goldRewardValue = 7, updateGoldRewardPerRound = 5 });
                w.CarePackages.Add(new CarePackageDescriptor { goldRewardValue = 9, availableOnDifficulty = GameDifficultyType.Hard });
            });
            world.PlayWave(kill: false);
            DefenseShopView shop = world.Shop;
            CarePackageShopItemView view = type == CarePackageRewardType.Experience ? shop.carePackageExp
                : type == CarePackageRewardType.Gold ? shop.carePackageGold : shop.carePackageHealth;

            (type == CarePackageRewardType.Gold ? shop.carePackageExp : shop.carePackageGold).OnButtonPressEvent();
            view.OnButtonPressEvent();
            // Redeeming must not play an ad.
            Assert.Empty(Advertisements.Instance.ShownAds);
            view.OnButtonOkPressEvent();
            Engine.Run(2f);

            // Base values after the lost-enemy wave are 1 experience, 750 gold and 40 health. The
            // redeemed package lifts experience to 11, gold to 850 or health to 70.
            Assert.Equal(type == CarePackageRewardType.Experience ? 11f : 1f, world.PlayerData.currentExperience);
            Assert.Equal(type == CarePackageRewardType.Gold ? 850 : 750, world.Controller.Gold);
            Assert.Equal(type == CarePackageRewardType.Health ? 70f : 40f, world.Controller.Health, 0);

            world.PlayWave();
            // After redeeming, the next wave offers the second package's 7 gold. That package has
            // no experience reward, so the experience view is hidden.
            Assert.Equal("+7", shop.carePackageGold.amountText.text);
            Assert.False(shop.carePackageExp.gameObject.activeSelf);
        }

        [Fact]
        public void UnredeemedCarePackageAccumulatesUntilThePeriodEnds()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w =>
            {
                w.CampaignWaves = 4;
                w.RoundsInPeriod = 2;
                w.CarePackages.Add(new CarePackageDescriptor { goldRewardValue = 100, updateGoldRewardPerRound = 5 });
            });
            Text amount = world.Shop.carePackageGold.amountText;

            world.PlayWave();
            // Left unredeemed, the 100-gold package gains its 5 per round after the first wave.
            Assert.Equal("+105", amount.text);
            world.PlayWave();
            // With two rounds in a period, the second wave ends the period and the amount returns
            // to the base 100.
            Assert.Equal("+100", amount.text);
        }

        [Fact]
        public void GoldenGraveWhenTheEventAllowsAndUntappedGraveDisappears()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w => w.PathLength = 20);
            // The event is active on level 2 with probability 1 and number 1, so exactly one of
            // the wave's graves is expected to be golden.
            world.PlayerData.gameplayEvents.goldGravestone = new GoldGravestoneGameplayEvent
            {
                status = GameplayEventStatusType.Active, gold = 50, levels = new[] { 2 }, number = 1, probability = 1,
                numberPerRound = -1, roundAfter = 0, roundBefore = -1
            };
            world.View.StartWaveButtonTapped();
            // The path is 20 long at the default speed of 2, so both enemies are still walking
            // when they are killed.
            Assert.True(RunUntil(() => world.Enemies.Count == 2, 5));
            world.Enemies.ForEach(KillEnemy);
            Engine.Run(1.5f);

            Grave[] graves = Object.FindObjectsOfType<Grave>();
            Assert.Equal(2, graves.Length);
            Assert.Single(graves, g => g.name == "GoldenGrave");
            graves.Single(g => g.name == "GoldenGrave").touchListener.OnTap();
            // 770 is the starting 750 gold plus two kills at 10; tapping the golden grave adds its
            // event gold of 50.
            Assert.Equal(770 + 50, world.Controller.Gold);

            Engine.Run(5f);
            // Five seconds later both graves are gone. Gold is unchanged, so the untapped ordinary
            // grave paid nothing.
            Assert.Empty(Object.FindObjectsOfType<Grave>());
            Assert.Equal(770 + 50, world.Controller.Gold);
        }

        [Fact]
        public void GraveTapHintOpensOnceOnLevelOneAtWaveThree()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(1, configure: w => w.CampaignWaves = 4);
            // Level 1 opens its tutorial, which is skipped so that the waves can be played.
            Get<LevelTutorialViewController>(world.View, "tutorialViewController").OnSkipButtonTapped();

            world.PlayWave();
            Assert.Null(Find<GraveTapInfoViewController>());
            world.PlayWave();
            // After the second wave, at wave three, the hint opens and pauses the game. Closing it
            // records the hint as shown and resumes the game.
            Assert.NotNull(Find<GraveTapInfoViewController>());
            Assert.Equal(GameTimeType.Pause, world.Controller.CurrentTimeStatus);
            Find<GraveTapInfoViewController>().CloseButtonTapped();
            Assert.True(world.PlayerData.graveTapInfoWasShown);
            Assert.Equal(GameTimeType.Normal, world.Controller.CurrentTimeStatus);

            world.View.PauseButtonTapped();
            Find<PauseMenuViewController>().RestartButtonTapped();
            world.WaitForLevel();
            world.PlayWave();
            world.PlayWave();
            // After a restart, the same two waves open no hint because the flag is already set.
            Assert.Null(Find<GraveTapInfoViewController>());
        }

        [Theory]
        [InlineData(39.5f, true)]
        [InlineData(20f, false)]
        public void GameOverOpensTheLevelUpPopupWhenThePlayerLevelRose(float experience, bool levelUp)
        {
            using var test = new TestWorld();
            // One enemy per wave; the default two campaign waves end the level, so the game over
            // view appears.
            LevelWorld world = Prepare(w => w.EnemiesPerWave = 1);
            world.PlayerData.currentExperience = experience;
            world.LoadLevel(GameModeType.Campaign, 2, GameDifficultyType.Easy);

            world.PlayWave();
            world.PlayWave();

            Assert.NotNull(Find<GameOverViewController>());
            // Only the starting experience differs between the cases, and the level-up popup is
            // expected only from 39.5.
            Assert.Equal(levelUp, Find<LevelUpMenuViewController>() != null);
        }
    }
}
