/*
 * Plays levels through LevelWorld, which StartCampaign or StartSurvival build with a configure
 * callback. That callback sets level data such as start gold, path length, wave and enemy counts
 * and escape damage before the level loads. Tests then act as the player: they tap view buttons,
 * simulate TouchScript gestures, kill enemies with KillEnemy or finish a wave with PlayWave, and
 * advance time with Engine.Run or with RunUntil, whose second argument bounds the wait. Assertions
 * read controller state, PlayerData, on-screen text, the ad log on Advertisements.Instance and
 * achievements on NPBinding.GameServices; Get reaches private fields and Find locates scene
 * objects.
 */
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game;
using LORRETEC.Game.Effects;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.Scene;
using LORRETEC.Ui.View.Game;
using static LORRETEC.Core.Models.CampaignLevelStatusType;
using static LORRETEC.Tests.Level.LevelWorld;

namespace LORRETEC.Tests.Level
{
    /// <summary>One test per job of level play, each through the level as the game starts and runs it.</summary>
    public class LevelJobTests
    {
        [Fact]
        public void LevelStartFillsPoolsPlacesEffectsAndShowsStartValues()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w => w.StartGold = 420);

            // The pool is filled before any wave: two Zombie objects, four PencilBullet and one
            // hundred objects carrying a UnitHealthBar, all counted among the pool's direct
            // children.
            Transform pool = world.Game.transform.Find("ObjectPool");
            Assert.Equal(2, pool.Cast<Transform>().Count(t => t.name == "Zombie"));
            Assert.Equal(4, pool.Cast<Transform>().Count(t => t.name == "PencilBullet"));
            Assert.Equal(100, pool.Cast<Transform>().Count(t => t.GetComponent<UnitHealthBar>() != null));
            // The grave and lacrosse-hit effects are registered under their enum names and are
            // already active in the hierarchy.
            Assert.True(world.Game.DataManager.GetRegisterGameObject(GlobalEffectType.GraveEffect.ToString()).activeInHierarchy);
            Assert.True(world.Game.DataManager.GetRegisterGameObject(GlobalEffectType.LacrosseHitEffect.ToString()).activeInHierarchy);

            // Start values shown: full health of 100, the configured 420 gold, round 1 of the
            // level's 2 waves and the start-wave button.
            Assert.Equal(100f, world.Controller.Health);
            Assert.Equal("420", Get<Text>(world.View, "goldText").text);
            Assert.Equal("1/2", Get<Text>(world.View, "roundNumberText").text);
            Assert.Equal(1f, Get<Image>(Get<PlayerHealthView>(world.View, "playerHealthView"), "healthBarImage").fillAmount);
            Assert.True(Get<Button>(world.View, "startZombieWaveButton").gameObject.activeSelf);
        }

        [Fact]
        public void CampaignWaveSpawnsWalksAndCompletes()
        {
            using var test = new TestWorld();
            // A path length of 20 keeps both enemies walking for the whole test instead of
            // escaping.
            LevelWorld world = StartCampaign(2, configure: w => w.PathLength = 20);

            world.View.StartWaveButtonTapped();
            // The wave-ready flag drops as soon as the button is tapped, before any enemy appears.
            Assert.False(world.Controller.IsNextWaveReady());
            Assert.True(RunUntil(() => world.Enemies.Count == 2, 5));
            // The enemy furthest along x must move more than 0.5 units in 0.5 seconds, showing
            // that it walks on its own.
            Enemy first = world.Enemies.OrderBy(e => e.transform.position.x).Last();
            float x = first.transform.position.x;
            Engine.Run(0.5f);
            Assert.True(first.transform.position.x > x + 0.5f);

            world.Enemies.ForEach(KillEnemy);

            // Killing both ends the wave. The controller moves to wave 2 and is ready again, round
            // 1 is stored as the level's best and one experience point is earned. Gold reaches
            // 770: 10 for each of the two kills over a 750 start.
            Assert.Equal(2, world.Controller.CurrentWave);
            Assert.True(world.Controller.IsNextWaveReady());
            Assert.Equal(1, world.PlayerData.GetMaxRound(2));
            Assert.Equal(1f, world.PlayerData.currentExperience);
            Assert.Equal(770, world.Controller.Gold);
            Assert.Equal("2/2", Get<Text>(world.View, "roundNumberText").text);
        }

        [Fact]
        public void SurvivalWaveChoosesEnemiesAndPathsByWaveAndHasNoLastWave()
        {
            using var test = new TestWorld();
            // Survival data: the second path opens at wave 2, and the two enemy kinds differ in
            // health (10 from wave 0, 50 from wave 2), so health shows which kind spawned.
            LevelWorld world = StartSurvival(1, configure: w =>
            {
                w.PathCount = 2;
                w.PathMinWaves = new[] { 0, 2 };
                w.SurvivalEnemies = new System.Collections.Generic.List<EnemyDescriptor>
                {
                    Kind(10, 0, 1, AllowedPathType.A | AllowedPathType.B),
                    Kind(50, 2, 0, AllowedPathType.A | AllowedPathType.B)
                };
            });

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Count == 2, 5));
            Assert.All(world.Enemies, e => Assert.Equal(10f, e.GetHealth().maxHealth));
            // The first wave uses only the 10-health kind and only the path at z = 0.
            Assert.All(world.Enemies, e => Assert.Equal(0f, e.transform.position.z, 1));
            world.Enemies.ForEach(KillEnemy);
            Engine.Run(1.5f);

            world.View.StartWaveButtonTapped();
            // Only living enemies are counted, so any dead from the first wave that are still
            // listed do not make up the two.
            Assert.True(RunUntil(() => world.Enemies.Count(e => !e.GetHealth().IsDead) == 2, 5));
            Assert.All(world.Enemies, e => Assert.Equal(50f, e.GetHealth().maxHealth));
            // Survival has no last wave: MaxWave is int.MaxValue and the round text shows the
            // number alone, with no total.
            Assert.Equal(int.MaxValue, world.Controller.MaxWave);
            Assert.Equal("2", Get<Text>(world.View, "roundNumberText").text);
        }

        /// <summary>
        /// Exactly two enemies per wave, in groups of one or two, with no health growth per wave,
        /// so health assertions can compare exact values.
        /// </summary>
        internal static EnemyDescriptor Kind(float health, int minWave, int maxWave, AllowedPathType paths) => new EnemyDescriptor
        {
            health = health, minWaveNumber = minWave, maxWaveNumber = maxWave, minEnemyInWave = 2, maxEnemyInWave = 2,
            minEnemyInGroup = 1, maxEnemyInGroup = 2, allowedPaths = paths, updateHealthPerWave = 0
        };

        [Fact]
        public void EscapingEnemiesCostHealthAndEndTheLevelOnceThroughTheInterstitial()
        {
            using var test = new TestWorld();
            // Three enemies at 60 damage each: the first escape leaves 40 health with no game over
            // yet, and a further escape ends the level.
            LevelWorld world = StartCampaign(2, configure: w => { w.DamageWhenEscape = 60; w.EnemiesPerWave = 3; });

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Controller.Health < 100, 10));
            Assert.Equal(40f, world.Controller.Health);
            Assert.Null(Find<GameOverViewController>());

            Assert.True(RunUntil(() => Find<GameOverViewController>() != null, 10));
            // Two more seconds let the end sequence run. The interstitial has been shown exactly
            // once, only one game-over screen exists, its lose view is active and time is paused.
            Engine.Run(2f);
            Assert.Single(Advertisements.Instance.ShownAds, Advertisements.Interstitial);
            Assert.Single(Object.FindObjectsOfType<GameOverViewController>());
            GameOverViewController gameOver = Find<GameOverViewController>();
            Assert.True(Get<GameOverCampaignLoseLevelView>(gameOver, "campaignLoseLevelView").gameObject.activeSelf);
            Assert.Equal(GameTimeType.Pause, world.Controller.CurrentTimeStatus);
        }

        /// <summary>
        /// Stars by health lost in a single one-enemy wave: 0 gives three, 20 two, 35 one and 40
        /// none; an existing two-star record is kept when a later win earns none.
        /// </summary>
        [Theory]
        [InlineData(0, NotCompleted, CompletedStar3)]
        [InlineData(20, NotCompleted, CompletedStar2)]
        [InlineData(35, NotCompleted, CompletedStar1)]
        [InlineData(40, NotCompleted, CompletedStar0)]
        [InlineData(40, CompletedStar2, CompletedStar2)]
        public void CampaignWinGivesStarsByHealthWithoutLoweringTheRecord(int healthLost, CampaignLevelStatusType before, CampaignLevelStatusType after)
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w => { w.CampaignWaves = 1; w.EnemiesPerWave = 1; w.DamageWhenEscape = healthLost; });
            world.PlayerData.SetCampaignLevelStatus(2, before);

            // The enemy is killed only when no health should be lost; otherwise it escapes and
            // costs exactly healthLost.
            world.PlayWave(kill: healthLost == 0);

            Assert.Equal(after, world.PlayerData.GetCampaignLevelStatus(2));
            GameOverViewController gameOver = Find<GameOverViewController>();
            Assert.True(Get<GameOverCampaignPassLevelView>(gameOver, "campaignPassLevelView").gameObject.activeSelf);
            // Winning level 2 records the easy completion achievement in every row.
            Assert.Contains("LEVEL_2_COMPLETE_EASY", NPBinding.GameServices.AchievementProgress.Keys);
        }

        [Fact]
        public void LastCampaignLevelGivesTheBonusOnceAndOpensCampaignComplete()
        {
            using var test = new TestWorld();
            // Level 13 ends the campaign. The first win adds 25000 gold once the player leaves
            // through Home, and it opens the campaign-complete screen.
            LevelWorld world = StartCampaign(13, configure: w => { w.CampaignWaves = 1; w.EnemiesPerWave = 1; });
            int gold = world.PlayerData.playerBackpack.gold;

            world.PlayWave();
            Find<GameOverViewController>().HomeButtonTapped();

            Assert.Equal(gold + 25000, world.PlayerData.playerBackpack.gold);
            Assert.NotNull(Find<CampaignCompleteViewController>());
            Find<CampaignCompleteViewController>().HomeButtonTapped();
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));

            // Winning level 13 again leaves gold unchanged and opens no campaign-complete screen.
            world.LoadLevel(GameModeType.Campaign, 13, GameDifficultyType.Normal);
            world.PlayWave();
            Find<GameOverViewController>().HomeButtonTapped();
            Assert.Equal(gold + 25000, world.PlayerData.playerBackpack.gold);
            Assert.Null(Find<CampaignCompleteViewController>());
        }
    
        [Theory]
        [InlineData("Continue")]
        [InlineData("Restart")]
        [InlineData("Home")]
        [InlineData("Next")]
        public void GameOverScreenButtons(string button)
        {
            using var test = new TestWorld();
            bool win = button == "Next";
            // Only the Next case wins, with its one wave killed. The other cases have two waves,
            // and two escaping enemies at 60 damage each end the level on the first wave.
            LevelWorld world = StartCampaign(2, configure: w => { w.CampaignWaves = win ? 1 : 2; w.DamageWhenEscape = 60; });
            GameLevelController controller = world.Controller;
            world.PlayWave(kill: win);
            GameOverViewController gameOver = Find<GameOverViewController>();

            switch (button)
            {
                case "Continue":
                    // Continue plays a rewarded video. One step later the screen is closed, health
                    // is back to 100, wave 1 is ready to replay and time runs normally.
                    gameOver.ContinueButtonTapped();
                    Engine.Step(0.1f);
                    Assert.Contains(Advertisements.RewardedVideo, Advertisements.Instance.ShownAds);
                    Assert.Null(Find<GameOverViewController>());
                    Assert.Equal(100f, controller.Health);
                    Assert.Equal(1, controller.CurrentWave);
                    Assert.True(controller.IsNextWaveReady());
                    Assert.Equal(GameTimeType.Normal, controller.CurrentTimeStatus);
                    break;
                case "Restart":
                    // Restart builds a new controller and marks the session as restarted.
                    gameOver.RestartButtonTapped();
                    world.WaitForLevel();
                    Assert.NotSame(controller, world.Controller);
                    Assert.True(world.Session.levelRestarted);
                    break;
                case "Home":
                    gameOver.HomeButtonTapped();
                    Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));
                    break;
                case "Next":
                    // Next leads to the level-info scene with the session already set to level 3.
                    gameOver.NextLevelButtonTapped();
                    Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "CampaignLevelInfo", 5));
                    Assert.Equal(3, world.Session.currentLevel);
                    break;
            }
        }

        [Fact]
        public void NextWaveStartsItselfAfterTheAutostartCountdown()
        {
            using var test = new TestWorld();
            LevelWorld world = Prepare();
            // The autostart option is stored before the level loads.
            world.PlayerData.SetAutostartOption(GameDifficultyType.Normal, true);
            world.LoadLevel(GameModeType.Campaign, 2, GameDifficultyType.Normal);

            world.PlayWave();
            Text timer = Get<Text>(world.View, "startZombieWaveTimerText");
            // The countdown reads 20 after a wave and 10 ten seconds later, while the wave is
            // still only ready. Within about ten more seconds it starts the wave itself, empties
            // the timer text, and enemies spawn.
            Assert.Equal("20", timer.text);
            Engine.Run(10f);
            Assert.Equal("10", timer.text);
            Assert.True(world.Controller.IsNextWaveReady());
            Assert.True(RunUntil(() => !world.Controller.IsNextWaveReady(), 11));
            Assert.Equal(string.Empty, timer.text);
            Assert.True(RunUntil(() => world.Enemies.Count > 0, 5));
        }

        [Fact]
        public void PauseMenuPausesSavesSoundSettingsTogglesAutostartResumesAndGoesHome()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2);

            // Opening the pause menu pauses the level and sets Time.timeScale to 0.
            world.View.PauseButtonTapped();
            PauseMenuViewController pause = Find<PauseMenuViewController>();
            Assert.Equal(GameTimeType.Pause, world.Controller.CurrentTimeStatus);
            Assert.Equal(0f, Time.timeScale);

            // Each slider handler copies the value into PlayerData and into the SoundManager's own
            // volume fields, then saves. The saved JSON carries the new music volume, and zero
            // sound volume shows the off icon.
            pause.musicSlider.value = 0.25f;
            pause.MusicSliderValueChanged();
            pause.soundSlider.value = 0f;
            pause.SoundSliderValueChanged();
            Assert.Equal(0.25f, world.PlayerData.musicVolume);
            Assert.Equal(0f, world.PlayerData.soundVolume);
            Assert.Equal(0.25f, Get<float>(world.Game.SoundManager, "musicVolume"));
            Assert.Equal(0f, Get<float>(world.Game.SoundManager, "soundVolume"));
            Assert.True(pause.soundIconOffImage.gameObject.activeSelf);
            Assert.Contains("\"musicVolume\":0.25", PlayerPrefs.GetString(PlayerData.PLAYER_DATA_KEY));

            // Tapping the off button turns autostart on for the difficulty read here as Easy, and
            // shows the on button.
            pause.AutoStartOffButtonTapped();
            Assert.True(world.PlayerData.GetAutostartOption(GameDifficultyType.Easy));
            Assert.True(pause.autoStartOnButton.gameObject.activeSelf);

            // One step after Resume the menu is gone and time runs at 1 again.
            pause.ResumeButtonTapped();
            Engine.Step(0.1f);
            Assert.Null(Find<PauseMenuViewController>());
            Assert.Equal(1f, Time.timeScale);

            world.View.PauseButtonTapped();
            // Going Home from a paused level restores a time scale of 1 as the main menu loads.
            Find<PauseMenuViewController>().HomeButtonTapped();
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void HudSpeedAndGridButtons()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2);

            // Fast forward doubles the time scale and shows the rewind button, which returns it to
            // 1; the grid buttons show and hide the scene grid and swap with each other.
            world.View.FastForwardButtonTapped();
            Assert.Equal(2f, Time.timeScale);
            Assert.True(Get<Button>(world.View, "rewindButton").gameObject.activeSelf);
            world.View.RewindButtonTapped();
            Assert.Equal(1f, Time.timeScale);

            world.View.GridOnButtonTapped();
            Assert.True(world.Scene.grid.gameObject.activeSelf);
            Assert.True(Get<Button>(world.View, "gridOffButton").gameObject.activeSelf);
            world.View.GridOffButtonTapped();
            Assert.False(world.Scene.grid.gameObject.activeSelf);
            Assert.True(Get<Button>(world.View, "gridOnButton").gameObject.activeSelf);
        }

        /// <summary>
        /// Simulates a single gesture from the screen centre: a start, one transform moved by the
        /// offset with the given scale and rotation, then completion.
        /// </summary>
        internal static void Drag(TransformGestureBase gesture, Vector2 by, float scale = 1, float rotation = 0)
        {
            var from = new Vector2(Screen.width / 2, Screen.height / 2);
            gesture.SimulateTransformStart(from);
            gesture.SimulateTransform(from + by, scale, rotation);
            gesture.SimulateTransformComplete();
        }

        [Fact]
        public void CarePackageIsConfirmedThroughTheAdAndGrowsEachPeriod()
        {
            using var test = new TestWorld();
            // A gold care package of 100 that grows by 50% per round period.
            LevelWorld world = StartCampaign(2, configure: w =>
            {
                w.CampaignWaves = 4;
                w.CarePackages.Add(new CarePackageDescriptor { goldRewardValue = 100, experienceRewardValue = 10, updateGoldRewardPercentPerRoundPeriod = 50 });
            });
            CarePackageShopItemView goldView = world.Shop.carePackageGold;
            Assert.Equal("+100", goldView.amountText.text);

            // The first press only asks for confirmation and shows no ad; OK plays a rewarded
            // video, pays 100 on top of 750 and hides the package.
            goldView.OnButtonPressEvent();
            Assert.True(goldView.itemUseConfirmationObject.activeSelf);
            Assert.Empty(Advertisements.Instance.ShownAds);
            goldView.OnButtonOkPressEvent();
            Assert.Contains(Advertisements.RewardedVideo, Advertisements.Instance.ShownAds);
            Assert.Equal(850, world.Controller.Gold);
            Assert.False(goldView.gameObject.activeSelf);

            // The package stays hidden after one wave and is back after the second, now offering
            // 100 + 50% = 150.
            world.PlayWave();
            Assert.False(goldView.gameObject.activeSelf);
            world.PlayWave();
            Assert.True(goldView.gameObject.activeSelf);
            Assert.Equal("+150", goldView.amountText.text);
        }

        [Fact]
        public void KilledEnemyLeavesAGraveThatATapPaysOnce()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2, configure: w => w.PathLength = 20);
            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Count == 2, 5));
            Enemy enemy = world.Enemies[0];
            Vector3 at = enemy.transform.position;

            // A kill pays 10, giving 760; within two seconds a grave appears exactly where the
            // enemy died.
            KillEnemy(enemy);
            Assert.Equal(760, world.Controller.Gold);
            Assert.True(RunUntil(() => Find<Grave>() != null, 2));
            Grave grave = Find<Grave>();
            Assert.Equal(at, grave.transform.position);

            // Two taps on the grave pay 5 only once, to 765, and the reward text shows +5.
            world.CameraController.TouchScriptHandler.tapGesture.SimulateTap(ScreenPoint(at));
            world.CameraController.TouchScriptHandler.tapGesture.SimulateTap(ScreenPoint(at));
            Assert.Equal(765, world.Controller.Gold);
            Assert.Equal("+5", Find<GraveReward>().graveRewardView.text.text);
        }

        [Fact]
        public void LevelCameraGesturesStayInLimitsResetAndTapWhatTheyHit()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2);
            var camera = world.CameraController;
            var gestures = camera.TouchScriptHandler;
            Vector3 start = camera.transform.position;

            // Oversized gestures are clamped: a huge drag leaves the camera 5 units from its
            // start, scale 3 stops at a 90 degree field of view and a 100 degree turn stops at 45
            // degrees of yaw.
            Drag(gestures.moveGesture, new Vector2(100000, 0));
            Drag(gestures.scaleGesture, Vector2.zero, scale: 3);
            Drag(gestures.rotateGesture, Vector2.zero, rotation: 100);
            Engine.Run(5f);
            Assert.Equal(5f, Vector3.Distance(start, camera.transform.position), 2);
            Assert.Equal(90f, camera.GetComponent<UnityEngine.Camera>().fieldOfView, 1);
            Assert.Equal(45f, camera.transform.rotation.eulerAngles.y, 1);

            // Reset brings the camera back to its start and to a 60 degree field of view.
            world.View.ResetCameraButtonTapped();
            Engine.Run(5f);
            Assert.Equal(0f, Vector3.Distance(start, camera.transform.position), 2);
            Assert.Equal(60f, camera.GetComponent<UnityEngine.Camera>().fieldOfView, 1);

            // Opening the info panel for shop item 1 sets a tower descriptor; a tap on the level
            // at (3, 0, 3) clears it.
            world.View.ItemShopInfoButtonTapped(1);
            Assert.NotNull(world.Controller.TowerDescriptorForInfoPanel);
            gestures.tapGesture.SimulateTap(ScreenPoint(new Vector3(3, 0, 3)));
            Assert.Null(world.Controller.TowerDescriptorForInfoPanel);
        }
    
        [Fact]
        public void TutorialStepsFollowThePlayerToTheEnd()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(1);
            LevelTutorialViewController tutorial = Get<LevelTutorialViewController>(world.View, "tutorialViewController");
            var steps = Get<LORRETEC.Ui.View.Game.Tutorial.TutorialViewStepBase[]>(tutorial, "stepContainers");
            var gestures = world.CameraController.TouchScriptHandler;
            DefenseShopView shop = world.Shop;
            // Step numbers are one-based against the stepContainers array.
            void Shown(int step) => Assert.True(steps[step - 1].gameObject.activeSelf, "step " + step);

            // Steps 1 to 6 advance on Next, a move, a zoom, a turn and the tutorial's reset-camera
            // button, in that order.
            Shown(1);
            tutorial.OnNextButtonTapped();
            Shown(2);
            Drag(gestures.moveGesture, new Vector2(50, 0));
            Shown(3);
            Drag(gestures.scaleGesture, Vector2.zero, scale: 1.2f);
            Shown(4);
            Drag(gestures.rotateGesture, Vector2.zero, rotation: 10);
            Shown(5);
            Get<Button>(tutorial, "resetCameraButton").onClick.Invoke();
            Shown(6);
            // Scrolling the shop content up by 100 and waiting two seconds brings step 7.
            shop.contentRectTransform.localPosition += Vector3.up * 100;
            Engine.Run(2f);
            Shown(7);
            // Pressing shop item 1 asks for confirmation (step 8); OK buys it, leaving 650 gold,
            // and shows step 9.
            shop.defenseShopItemViews[1].OnButtonPressEvent();
            Shown(8);
            shop.defenseShopItemViews[1].OnButtonOkPressEvent();
            Shown(9);
            Assert.Equal(650, world.Controller.Gold);

            Engine.Run(3f);
            var mover = shop.defenseShopItemViews[1].GetComponent<TransformGesture>();
            mover.SimulateTransformStart(Vector2.zero);
            // The drop point sits 0.8 and 0.2 units off the centre of square (0, 0); the tower
            // snaps to that centre's x, and step 10 appears.
            mover.SimulateTransform(ScreenPoint(SquareCenter(0, 0) - new Vector3(0.8f, 0, 0.2f)));
            mover.SimulateTransformComplete();
            Shown(10);
            DefensiveTower tower = Find<DefensiveTower>();
            Assert.Equal(SquareCenter(0, 0).x, tower.transform.position.x, 2);

            // Press, long press, drag and release move the placed tower to square (2, 2), snapping
            // it to that square's centre z, and show step 11.
            Vector2 towerPoint = ScreenPoint(tower.transform.position);
            tower.GetComponent<PressGesture>().SimulatePress(towerPoint);
            tower.GetComponent<LongPressGesture>().SimulateLongPress(towerPoint);
            tower.GetComponent<TransformGesture>().SimulateTransform(ScreenPoint(SquareCenter(2, 2) - new Vector3(0.8f, 0, 0.2f)));
            tower.GetComponent<ReleaseGesture>().SimulateRelease(towerPoint);
            Shown(11);
            Assert.Equal(SquareCenter(2, 2).z, tower.transform.position.z, 2);

            // The first upgrade button brings step 12, and starting the wave closes the tutorial.
            Get<Button[]>(tutorial, "upgradeButtons")[0].onClick.Invoke();
            Shown(12);
            Get<Button>(world.View, "startZombieWaveButton").onClick.Invoke();
            Assert.False(tutorial.gameObject.activeSelf);
        }

        [Fact]
        public void TutorialIsSkippedAfterARestartAndCanBeSkipped()
        {
            using var test = new TestWorld();
            // Level 1 opens with the tutorial; skipping after the first step hides it.
            LevelWorld world = StartCampaign(1);
            LevelTutorialViewController tutorial = Get<LevelTutorialViewController>(world.View, "tutorialViewController");
            tutorial.OnNextButtonTapped();
            tutorial.OnSkipButtonTapped();
            Assert.False(tutorial.gameObject.activeSelf);

            // After a restart from the pause menu the tutorial stays hidden.
            world.View.PauseButtonTapped();
            Find<PauseMenuViewController>().RestartButtonTapped();
            world.WaitForLevel();
            Assert.False(Get<LevelTutorialViewController>(world.View, "tutorialViewController").gameObject.activeSelf);
        }

        [Fact]
        public void PauseMenuTutorialShowsOverTheHudAndReturnsToThePauseMenu()
        {
            using var test = new TestWorld();
            LevelWorld world = StartCampaign(2);
            world.View.CloseDefenseButtonTapped();
            Engine.Run(1f);

            world.View.PauseButtonTapped();
            // The tutorial button replaces the pause menu with the tutorial's pause step. That
            // step is drawn above the HUD through the pause button canvas overriding sorting, and
            // the close-shop button is shown.
            Find<PauseMenuViewController>().TutorialButtonTapped();
            Engine.Step(0.1f);
            LevelTutorialViewController tutorial = Get<LevelTutorialViewController>(world.View, "tutorialViewController");
            Assert.Null(Find<PauseMenuViewController>());
            Assert.True(Get<LORRETEC.Ui.View.Game.Tutorial.TutorialViewStepBase>(tutorial, "pauseTutoriallViewStep").gameObject.activeSelf);
            Assert.True(Get<Canvas>(tutorial, "pauseButtonCanvas").overrideSorting);
            Assert.True(Get<Button>(world.View, "closeDefenseShopButton").gameObject.activeSelf);

            // Skipping hides the tutorial and brings the pause menu back with the level still
            // paused.
            tutorial.OnSkipPauseTutorialButtonTapped();
            Assert.False(tutorial.gameObject.activeSelf);
            Assert.NotNull(Find<PauseMenuViewController>());
            Assert.Equal(GameTimeType.Pause, world.Controller.CurrentTimeStatus);
        }
    }
}
