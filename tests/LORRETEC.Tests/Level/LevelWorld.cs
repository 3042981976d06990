/*
 * Builds, inside the test engine, everything a level load needs. It registers prefabs and
 * descriptors that the level code loads from Resources, and it creates the view controllers,
 * wiring them through reflection as their saved prefabs would be. It also builds the level scene:
 * camera, paths, wave generators, care packages, grid and ground. Prepare brings the game to a
 * ready GameManager after configure has set the public settings. LoadLevel then registers
 * BuildLevelScene under the level's scene name, so the scene is built from those settings when
 * NavigationManager loads it. RunUntil, PlayWave, KillEnemy, Find and Get let tests advance the
 * engine and reach objects and private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LeTai.Asset.TranslucentImage;
using TouchScript.Layers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LORRETEC.Behaviors;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Effects;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Model;
using LORRETEC.Game.Scenes;
using LORRETEC.Host;
using LORRETEC.ScriptableObjects;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.Scene;
using LORRETEC.Ui.View.Game;
using LORRETEC.Ui.View.Game.Tutorial;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Level
{
    /// <summary>
    /// A level as Unity would have it: the start assets, the prefabs the level code loads from Resources and a level
    /// scene (LevelScene with its description, generators, paths, grid and ground, and the main camera). Change the
    /// settings (public fields) before the level is loaded; LevelScene.Start then starts it as the game does.
    /// </summary>
    public partial class LevelWorld
    {
        // Level settings, read when the assets and the scene are built.
        public int CampaignWaves = 2;
        /// <summary>
        /// Also used as the minimum and maximum group size, so every group of this kind has exactly
        /// this many enemies.
        /// </summary>
        public int EnemiesPerWave = 2;
        public float EnemyHealth = 10f;
        public float EnemySpeed = 2f;
        /// <summary>
        /// The damage each escaping enemy deals, used by both campaign and survival waves unless
        /// SurvivalEnemies replaces the survival kind.
        /// </summary>
        public float DamageWhenEscape = 10f;
        public int DeathReward = 10;
        public int GraveTapReward = 5;
        /// <summary>
        /// The full length of each path along x; the enemy's time to walk it is PathLength divided
        /// by EnemySpeed.
        /// </summary>
        public float PathLength = 4f;
        public int PathCount = 1;
        public int StartGold = 750;
        /// <summary>
        /// Used as both the minimum and maximum delay between groups, which makes the gap fixed.
        /// </summary>
        public float SpawnDelay = 0.1f;
        /// <summary>Survival enemies; by default the campaign's kind in every wave.</summary>
        public List<EnemyDescriptor> SurvivalEnemies;
        /// <summary>Wave from which each survival path opens (index = path); missing entries are 0.</summary>
        public int[] PathMinWaves = new int[0];
        /// <summary>
        /// The same packages serve campaign and survival, with RoundsInPeriod on every difficulty.
        /// </summary>
        public List<CarePackageDescriptor> CarePackages = new List<CarePackageDescriptor>();
        public int RoundsInPeriod = 2;
        /// <summary>Run last when the assets are registered and the scene is built, for other areas to add to them.</summary>
        public Action ExtendAssets;
        public Action<LevelScene> ExtendScene;

        /// <summary>
        /// Set during RegisterAssets; BuildLevelScene and SurvivalEnemies entries without a prefab
        /// use it.
        /// </summary>
        public Enemy EnemyPrefab { get; private set; }
        public TowerDescriptor Tower { get; private set; }
        public DefenseItemDescriptor HealthItem { get; private set; }
        public string SceneName { get; private set; }

        public GameManager Game => GameManager.Instance;
        /// <summary>
        /// These lookups search the loaded scene on every call and give null while no such object
        /// exists, for example between scene loads.
        /// </summary>
        public LevelScene Scene => Object.FindObjectOfType<LevelScene>();
        public GameLevelController Controller => Object.FindObjectOfType<GameLevelController>();
        public GameViewController View => Object.FindObjectOfType<GameViewController>();
        public LorretecCameraController CameraController => UnityEngine.Camera.main.GetComponent<LorretecCameraController>();
        public PlayerData PlayerData => Game.DataManager.PlayerData;
        public PlayerSessionData Session => Game.DataManager.PlayerSessionData;
        /// <summary>
        /// Objects that are inactive in the hierarchy are left out.
        /// </summary>
        public List<Enemy> Enemies => Object.FindObjectsOfType<Enemy>().Where(e => e.gameObject.activeInHierarchy).ToList();

        /// <summary>Registers the start assets and the level's prefabs and runs the game to a ready GameManager.</summary>
        public static LevelWorld Prepare(Action<LevelWorld> configure = null)
        {
            var world = new LevelWorld();
            // Settings are applied before anything is built, so they shape the prefabs and the
            // scene built at load.
            configure?.Invoke(world);
            StartScene.Prepare();
            world.RegisterAssets();
            // Half a second of engine time lets the start scene bring GameManager to ready; the
            // assertion fails the test otherwise.
            Engine.Run(0.5f);
            Assert.True(GameManager.Instance.IsReady);
            // The main menu scene signs in to the game services; the level is started here without it.
            GameManager.Instance.AchievementsManager.Initialize();
            return world;
        }

        public static LevelWorld StartCampaign(int level, GameDifficultyType difficulty = GameDifficultyType.Easy, Action<LevelWorld> configure = null)
        {
            LevelWorld world = Prepare(configure);
            world.LoadLevel(GameModeType.Campaign, level, difficulty);
            return world;
        }

        public static LevelWorld StartSurvival(int level, GameDifficultyType difficulty = GameDifficultyType.Easy, Action<LevelWorld> configure = null)
        {
            LevelWorld world = Prepare(configure);
            world.LoadLevel(GameModeType.Survival, level, difficulty);
            return world;
        }

        /// <summary>As the level selection does: the session's level, then the level's scene through NavigationManager.</summary>
        public void LoadLevel(GameModeType mode, int level, GameDifficultyType difficulty)
        {
            // The builder is registered under the name the level code will load. Any settings
            // changed up to this point reach the scene.
            SceneName = mode == GameModeType.Campaign ? SceneNames.GetLevelSceneNameForCampaign(level) : SceneNames.GetLevelSceneNameForSurvival(level);
            UnityEngine.SceneManagement.SceneManager.RegisterScene(SceneName, BuildLevelScene);
            // Waits for an earlier scene load to finish, read from NavigationManager's private
            // flag, so the new load is not requested during it.
            Assert.True(RunUntil(() => !Get<bool>(Game.NavigationManager, "isLoadingScene"), 5f));
            // The session's level, difficulty and mode are set before the load is requested, as
            // the level selection sets them.
            Session.StartNewLevel(level, difficulty, mode);
            Game.NavigationManager.LoadScene(SceneName, SceneTransitionType.FadeInOut);
            WaitForLevel();
        }

        /// <summary>Steps until the level's controller is initialised and the curtain gone (after a load or restart).</summary>
        public void WaitForLevel()
        {
            // One step comes first because, on a restart, the old level's controller and scene
            // name would already meet the condition below.
            Engine.Step(1f / 30f);
            // ShopItems being set marks the controller as initialised. The loading flag clearing
            // marks the curtain as gone.
            Assert.True(RunUntil(() => Controller != null && Controller.ShopItems != null && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneName
                && !Get<bool>(Game.NavigationManager, "isLoadingScene"), 10f));
        }

        /// <summary>
        /// Checks the condition before each frame and once more at the end. It returns true without
        /// stepping if the condition already holds. With maxSeconds 5 and the default 1/30 frame it
        /// steps about 150 frames, then gives the condition's last value.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float frame = 1f / 30f)
        {
            for (float t = 0; t < maxSeconds; t += frame)
            {
                if (condition()) return true;
                Engine.Step(frame);
            }
            return condition();
        }

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>Kills the enemy as a hit would, then fires its death clip's event.</summary>
        public static void KillEnemy(Enemy enemy)
        {
            // 1e6 damage is far above any health the settings give, so one hit kills.
            enemy.GetHealth().ApplyDamage(1e6f, Vector3.forward);
            // The death clip's event is fired by hand, calling every DeathAnimationEvent method on
            // the enemy's object.
            enemy.SendMessage("DeathAnimationEvent");
        }

        /// <summary>Starts the wave from the HUD and plays it: every enemy is killed on sight when kill is set, or
        /// left to walk out. Returns once the next wave is ready or the level is over.</summary>
        public void PlayWave(bool kill = true, float maxSeconds = 30f)
        {
            View.StartWaveButtonTapped();
            Assert.True(RunUntil(() =>
            {
                // Killing inside the condition catches each enemy in the frame it is first found
                // alive, including enemies spawned later in the wave.
                if (kill) Enemies.Where(e => !e.GetHealth().IsDead).ToList().ForEach(KillEnemy);
                // The wave counts as played once the next one can start or once the game over view
                // exists. The assertion fails if neither happens within maxSeconds.
                return Controller.IsNextWaveReady() || Find<GameOverViewController>() != null;
            }, maxSeconds));
        }

        private void RegisterAssets()
        {
            // All the start assets are created inside Engine.Build.
            Engine.Build(() =>
            {
                EnemyPrefab = BuildEnemyPrefab("Zombie");
                Resources.Register(CommonPrefabsHolder.ResourcePath, BuildCommonPrefabs());
                Resources.Register(GameSoundEffectHolder.ResourcePath, BuildSounds());

                Tower = BuildTowerDescriptor(TowerType.Pencil, 100);
                // Registered under Towers/ plus the descriptor name, which is the tower type's
                // name.
                Resources.Register("Towers/" + Tower.name, Tower);
                EffectDescriptor healthpack = ScriptableObject.CreateInstance<EffectDescriptor>();
                healthpack.name = "Healthpack";
                healthpack.effectDuration = 1f;
                // A whole-level effect that heals 30 over one second, registered where the
                // FirstAid item's command finds it under Effects.
                healthpack.healing = 30;
                Resources.Register("Effects/Healthpack", healthpack);
                HealthItem = ScriptableObject.CreateInstance<DefenseItemDescriptor>();
                HealthItem.name = HealthItem.itemName = "FirstAid";
                HealthItem.itemType = DefenseItemType.WholeLevelEffect;
                HealthItem.commandIdsType = CommandIdsType.HealthpackCommand;
                HealthItem.price = 50;
                Resources.Register("Items/FirstAid", HealthItem);

                // The view controllers' prefabs, with every reference set as the saved prefabs have them.
                foreach (Type view in new[] { typeof(GameViewController), typeof(GameOverViewController), typeof(PauseMenuViewController), typeof(GraveTapInfoViewController),
                    typeof(CampaignCompleteViewController), typeof(LevelUpMenuViewController), typeof(PlayerBackpackViewController), typeof(RateMenuViewController) })
                {
                    // Each controller prefab gets a RectTransform root, so the children NewChild
                    // adds are UI objects too.
                    GameObject root = Engine.CreateAsset(view.Name);
                    root.AddComponent<RectTransform>();
                    Wire(root.AddComponent(view));
                    // Each controller type's static ResourcePath field gives the path under which
                    // its prefab is registered.
                    Resources.Register((string)view.GetField("ResourcePath").GetValue(null), root);
                }
                // The game view needs links that Wire cannot derive from field types, so it is
                // loaded back and finished by hand.
                BuildGameView(Resources.Load<GameViewController>(GameViewController.ResourcePath));
                // Runs last, so other areas can change or replace anything registered above.
                ExtendAssets?.Invoke();
            });
        }

        private static void BuildGameView(GameViewController view)
        {
            DefenseShopView shop = Get<DefenseShopView>(view, "defenseShopView");
            // The shop's scroll area is pointed at its own content, and the item template is
            // hidden so that it does not show as an item.
            shop.scrollRect.content = shop.contentRectTransform;
            shop.defenseShopItemViewPrefab.gameObject.SetActive(false);
            // Each care package view is given the reward it offers; Wire leaves enum fields unset.
            shop.carePackageExp.rewardType = CarePackageRewardType.Experience;
            shop.carePackageGold.rewardType = CarePackageRewardType.Gold;
            shop.carePackageHealth.rewardType = CarePackageRewardType.Health;
            shop.musicDefenseItem.onClick.AddListener(shop.MusicDefenseItemButtonTapped);

            LevelTutorialViewController tutorial = Get<LevelTutorialViewController>(view, "tutorialViewController");
            StartScene.SetSerializedField(tutorial, "defenseShopView", shop);
            StartScene.SetSerializedField(tutorial, "startWaveButton", Get<Button>(view, "startZombieWaveButton"));
            StartScene.SetSerializedField(tutorial, "upgradeButtons", new[] { NewChild(tutorial.gameObject, "UpgradeButton").AddComponent<Button>() });
            // Each step is created from its type name, resolved in TutorialViewStepBase's assembly
            // and namespace, on a child of the tutorial.
            TutorialViewStepBase Step(string name) =>
                (TutorialViewStepBase)NewChild(tutorial.gameObject, name).AddComponent(typeof(TutorialViewStepBase).Assembly.GetType(typeof(TutorialViewStepBase).Namespace + "." + name));
            // Twelve numbered steps, TutorialViewStep1 to TutorialViewStep12, in order.
            StartScene.SetSerializedField(tutorial, "stepContainers", Enumerable.Range(1, 12).Select(i => Step("TutorialViewStep" + i)).ToArray());
            StartScene.SetSerializedField(tutorial, "pauseTutoriallViewStep", Step("PauseTutoriallViewStep"));
            // The steps are wired only after they exist, and the search includes inactive
            // children.
            foreach (TutorialViewStepBase step in tutorial.GetComponentsInChildren<TutorialViewStepBase>(true)) Wire(step);
            // The tutorial starts hidden.
            tutorial.gameObject.SetActive(false);
        }

        private Enemy BuildEnemyPrefab(string name)
        {
            GameObject root = Engine.CreateAsset(name);
            // Tagged Enemy and given a collider so that it can be found by tag and hit.
            root.tag = "Enemy";
            root.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.6f, 0.3f);
            Enemy enemy = root.AddComponent<Enemy>();
            enemy.isGenericZombie = true;
            Resources.Register("Test/" + name, root);
            return enemy;
        }

        private GameObject BuildCommonPrefabs()
        {
            GameObject root = Engine.CreateAsset("CommonPrefabsHolder");
            CommonPrefabsHolder holder = root.AddComponent<CommonPrefabsHolder>();
            // Wire first fills every unset reference with a child of the holder; the lines below
            // then adjust what needs more than a type.
            Wire(holder);
            holder.graveGlobalParticleSystem.globalEffectType = GlobalEffectType.GraveEffect;
            holder.lacrosseHitGlobalParticleSystem.globalEffectType = GlobalEffectType.LacrosseHitEffect;
            // The grave prefabs are replaced by assets built of their own, with the parts Grave
            // uses.
            holder.graveVfxPrefab = BuildGravePrefab("Grave");
            holder.goldenGraveVfxPrefab = BuildGravePrefab("GoldenGrave");
            // Prefabs are assets of their own, not parts of the holder.
            foreach (Component part in new Component[] { holder.unitHealthBarPrefab, holder.electricHitVfxPrefab, holder.graveGlobalParticleSystem,
                holder.graveRewardPrefab, holder.lacrosseHitGlobalParticleSystem, holder.lacrosseBeakerGroundPrefab, holder.smokePuffsVfx, holder.musicDefenseItemSequence })
            {
                // SetParent with false keeps the part's local values.
                part.transform.SetParent(null, false);
                Resources.Register("Test/" + part.name, part.gameObject);
            }
            return root;
        }

        private static Grave BuildGravePrefab(string name)
        {
            GameObject root = Engine.CreateAsset(name);
            root.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            Grave grave = root.AddComponent<Grave>();
            grave.touchListener = root.AddComponent<TouchListener>();
            grave.animationClip = root.AddComponent<Animation>();
            // The show clip is named GraveShow and is 5 seconds long.
            grave.animationClip.clip = new AnimationClip { name = "GraveShow", length = 5f };
            // 4410 samples at 44100 Hz in one channel is a 0.1-second clip.
            grave.gravePopupsAudios = new[] { AudioClip.Create("GravePopup", 4410, 1, 44100, false) };
            Resources.Register("Test/" + name, root);
            return grave;
        }

        private static GameObject BuildSounds()
        {
            GameObject root = Engine.CreateAsset("GameSoundEffectHolder");
            // Wire fills every sound field of the holder, giving each clip field a 0.1-second
            // clip.
            Wire(root.AddComponent<GameSoundEffectHolder>());
            return root;
        }

        /// <summary>
        /// Builds a tower of the given type and price with its bullet and tower prefabs registered
        /// under Test/. It is public so that other areas can add towers.
        /// </summary>
        public static TowerDescriptor BuildTowerDescriptor(TowerType type, int price)
        {
            GameObject bulletRoot = Engine.CreateAsset(type + "Bullet");
            TowerBullet bullet = bulletRoot.AddComponent<TowerBullet>();
            bullet.BulletType = TowerBulletType.Default;
            Resources.Register("Test/" + bulletRoot.name, bulletRoot);

            GameObject root = Engine.CreateAsset(type + "Tower");
            root.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.6f);
            MovableTower movable = root.AddComponent<MovableTower>();
            DefensiveTower tower = root.AddComponent<DefensiveTower>();
            movable.defensiveTowerScript = tower;
            // The tower is wired before the movable part, so the radius read below already exists.
            Wire(tower);
            Wire(movable);
            // The movable tower's radius field is set to the same object the tower uses.
            StartScene.SetSerializedField(movable, "towerRadius", tower.radius);
            // Four upgrade levels, each with no visual parts to switch.
            tower.upgradableTower.upgradesVisualParts = Enumerable.Range(0, 4).Select(i => new UpgradableTower.UpgradeVisualParts { parts = new GameObject[0] }).ToArray();
            tower.weapon.bulletPrefab = bullet;
            // The weapon animator gets the shoot event component and behaviour that a saved
            // tower's animator carries.
            tower.weapon.weaponTowerAnimator.gameObject.AddComponent<TowerShootAnimationEvent>();
            tower.weapon.weaponTowerAnimator.behaviours.Add(ScriptableObject.CreateInstance<TowerShootBehaviour>());
            Resources.Register("Test/" + root.name, root);

            TowerDescriptor descriptor = ScriptableObject.CreateInstance<TowerDescriptor>();
            descriptor.name = descriptor.towerName = type.ToString();
            descriptor.towerType = type;
            descriptor.price = price;
            // Range 2 and the type's name as both the asset name and the tower name.
            descriptor.attackRange = 2f;
            descriptor.movableTowerPrefab = movable;
            return descriptor;
        }

        /// <summary>
        /// Runs when the level scene is loaded, so it reads the settings as they are then.
        /// </summary>
        private void BuildLevelScene()
        {
            BuildLevelCamera();

            var paths = new LevelPathDescriptor[PathCount];
            for (int i = 0; i < PathCount; i++)
            {
                // Paths without an entry in PathMinWaves open from wave 0. For example,
                // PathMinWaves { 0, 3 } with PathCount 3 opens path 1 from wave 3 and paths 0 and
                // 2 from the start.
                paths[i] = new LevelPathDescriptor { path = BuildPath("Path" + i, i), minWaveNumber = i < PathMinWaves.Length ? PathMinWaves[i] : 0 };
            }
            var holderObject = new GameObject("Paths");
            LevelPathsHolder pathsHolder = holderObject.AddComponent<LevelPathsHolder>();
            pathsHolder.paths = paths;

            // One enemy kind used by every campaign wave. Its count and group bounds all equal
            // EnemiesPerWave.
            var kind = new CampaignEnemyDescriptor
            {
                enemyPrefab = EnemyPrefab, health = EnemyHealth, movementSpeed = EnemySpeed, damageWhenEscape = DamageWhenEscape, deathReward = DeathReward,
                graveStoneTapReward = GraveTapReward, count = EnemiesPerWave, minEnemyInGroup = EnemiesPerWave, maxEnemyInGroup = EnemiesPerWave
            };
            CampaignWaveDescriptionGenerator campaign = new GameObject("CampaignWaves").AddComponent<CampaignWaveDescriptionGenerator>();
            SetGroups(campaign, pathsHolder);
            // CampaignWaves waves, all holding the same kind object.
            campaign.waves = Enumerable.Range(0, CampaignWaves).Select(w => new CampaignWaveDescriptor { enemies = new[] { kind } }).ToArray();
            SurvivalWaveDescriptionGenerator survival = new GameObject("SurvivalWaves").AddComponent<SurvivalWaveDescriptionGenerator>();
            SetGroups(survival, pathsHolder);
            // Survival descriptors without a prefab get the test enemy; this changes the caller's
            // list entries in place.
            SurvivalEnemies?.Where(e => e.enemyPrefab == null).ToList().ForEach(e => e.enemyPrefab = EnemyPrefab);
            // Wave 0 leaves the kind open to every wave, with EnemiesPerWave a wave.
            survival.enemies = SurvivalEnemies?.ToArray() ?? new[] { kind.ToEnemyDescriptor(0) };

            LevelCarePackagesHolder carePackages = new GameObject("CarePackages").AddComponent<LevelCarePackagesHolder>();
            carePackages.carePackages = CarePackages.ToArray();
            // The same period length on all four difficulties, so the difficulty chosen does not
            // change the package rounds.
            carePackages.numberOfRoundsInPeriodEasy = carePackages.numberOfRoundsInPeriodNormal = RoundsInPeriod;
            carePackages.numberOfRoundsInPeriodHard = carePackages.numberOfRoundsInPeriodZombiED = RoundsInPeriod;

            var description = new LevelDescription
            {
                waveGeneratorCampaign = campaign, waveGeneratorSurvival = survival, carePackagesCampaign = carePackages, carePackagesSurvival = carePackages
            };
            // The same start gold for every difficulty in both modes.
            description.startGoldEasyCampaign = description.startGoldNormalCampaign = description.startGoldHardCampaign = description.startGoldZombiedCampaign = StartGold;
            description.startGoldEasySurvival = description.startGoldNormalSurvival = description.startGoldHardSurvival = description.startGoldZombiedSurvival = StartGold;

            LevelScene level = new GameObject("Level").AddComponent<LevelScene>();
            level.level = description;
            // One-second, single-channel clips for each mode's music.
            level.campaignLevelMusic = AudioClip.Create("CampaignMusic", 44100, 1, 44100, false);
            level.survivalLevelMusic = AudioClip.Create("SurvivalMusic", 44100, 1, 44100, false);
            level.grid = BuildGrid();
            level.ground = BuildGround();
            // Runs last, so it can override anything set above on the level.
            ExtendScene?.Invoke(level);
        }

        /// <summary>
        /// Gives both generators the same paths and group settings.
        /// </summary>
        private void SetGroups(BaseWaveDescriptionGenerator generator, LevelPathsHolder paths)
        {
            generator.levelPathsHolder = paths;
            generator.minSpawnDelayBetweenGroups = generator.maxSpawnDelayBetweenGroups = SpawnDelay;
            // Mixed groups hold 2 to 9 enemies, spaced 0.5 apart on average.
            generator.minMixableEnemyInGroup = 2;
            generator.maxMixableEnemyInGroup = 9;
            generator.averageDistanceBetweenEnemiesInGroup = 0.5f;
        }

        /// <summary>A straight path along x, PathLength long, at z = 2 * index.</summary>
        private UnitsPath BuildPath(string name, int index)
        {
            UnitsPath path = new GameObject(name).AddComponent<UnitsPath>();
            for (int i = 0; i < 3; i++)
            {
                var point = new GameObject("Point" + i);
                point.AddComponent<UnitsPathPoint>();
                point.transform.SetParent(path.transform, false);
                // The three points are at x = -L/2, 0 and L/2. With the default PathLength of 4
                // they are at -2, 0 and 2, on z = 0 for path 0 and z = 2 for path 1.
                point.transform.position = new Vector3(-PathLength / 2 + PathLength * i / 2, 0, 2 * index);
                path.Points.Add(point.transform);
            }
            return path;
        }

        /// <summary>4 x 4 tower places one side apart from GridOrigin; the tutorial's squares are at (0, 0) and (2, 2).</summary>
        private static GridHolder BuildGrid()
        {
            var gridObject = new GameObject("Grid");
            GridHolder grid = gridObject.AddComponent<GridHolder>();
            TutorialGrid tutorialGrid = gridObject.AddComponent<TutorialGrid>();
            var places = new TowerPlace[16];
            for (int i = 0; i < places.Length; i++)
            {
                var place = new GameObject("TowerPlace" + i);
                place.transform.SetParent(gridObject.transform, false);
                // Place i is at column i % 4 and row i / 4. For example, place 5 is at (1, 1) and
                // place 10 at (2, 2).
                place.transform.position = GridOrigin + new Vector3(i % 4, 0, i / 4) * TowerPlace.SQARE_SIDE_SIZE;
                place.AddComponent<BoxCollider>().size = new Vector3(TowerPlace.SQARE_SIDE_SIZE, 0.02f, TowerPlace.SQARE_SIDE_SIZE);
                places[i] = place.AddComponent<TowerPlace>();
            }
            // Places 0, 1, 4 and 5 form the 2 x 2 square with lowest corner (0, 0); places 10, 11,
            // 14 and 15 form the square at (2, 2).
            tutorialGrid.firstTowerPosition = new[] { places[0], places[1], places[4], places[5] };
            tutorialGrid.secondTowerPosition = new[] { places[10], places[11], places[14], places[15] };
            return grid;
        }

        /// <summary>
        /// The position of grid place (0, 0); the grid extends along +x and +z from here.
        /// </summary>
        public static readonly Vector3 GridOrigin = new Vector3(-0.5f, 0, -2f);

        /// <summary>The centre of the 2 x 2 square whose lowest corner is place (x, z) of the grid.</summary>
        public static Vector3 SquareCenter(int x, int z) => GridOrigin + new Vector3(x + 0.5f, 0, z + 0.5f) * TowerPlace.SQARE_SIDE_SIZE;

        /// <summary>
        /// Projects through the main camera; the Vector2 conversion drops the depth.
        /// </summary>
        public static Vector2 ScreenPoint(Vector3 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

        private static WorldGround BuildGround()
        {
            var groundObject = new GameObject("Ground");
            // A 0.1-thick box centred at y = -0.05, so its top lies at y = 0. It is 40 x 40, so it
            // covers the paths, grid and camera limits.
            groundObject.transform.position = new Vector3(0, -0.05f, 0);
            groundObject.AddComponent<BoxCollider>().size = new Vector3(40f, 0.1f, 40f);
            WorldGround ground = groundObject.AddComponent<WorldGround>();
            ground.touchListeners = new[] { groundObject.AddComponent<TouchListener>() };
            return ground;
        }

        /// <summary>The main camera 10 above the ground looking down, with the controller and two touch layers.</summary>
        private static void BuildLevelCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 10, 0);
            // Placed 10 above the origin and turned 90 degrees about x, so the camera looks
            // straight down.
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.AddComponent<UnityEngine.Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<TranslucentImageSource>();
            LorretecCameraController controller = camera.AddComponent<LorretecCameraController>();
            // Panning is limited to -5..5 on both axes, with a zoom limit of 0.5; rotation is
            // limited to -45..45 degrees.
            controller.movementLimits = new CameraLimits { minHorizontalValue = -5, maxHorizontalValue = 5, minVerticalValue = -5, maxVerticalValue = 5, maxZoom = 0.5f };
            controller.rotationLimits = new CameraLimits { minHorizontalValue = -45, maxHorizontalValue = 45 };
            // Two child objects, named WorldLayer and UiLayer, each with a TouchScript
            // StandardLayer.
            NewChild(camera, "WorldLayer").AddComponent<StandardLayer>();
            NewChild(camera, "UiLayer").AddComponent<StandardLayer>();
        }

        public static GameObject NewChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Under a UI parent the child gets a RectTransform so that it takes part in layout.
            if (parent.transform is RectTransform) child.AddComponent<RectTransform>();
            // Passing false keeps the child's local position at zero under the parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Reads an instance field, public or not, declared on the target's own type; private
        /// fields of base classes are not found.
        /// </summary>
        public static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        /// <summary>
        /// Sets a game script's unset references as its saved prefab has them: a GameObject or component gets a child
        /// of its own (a required component goes on the same object; game scripts are wired in turn), an AudioClip a
        /// clip, an array one particle system or clip or nothing.
        /// </summary>
        public static void Wire(Component component, int depth = 0)
        {
            // Walks from the script's own type up to, but not including, MonoBehaviour.
            // DeclaredOnly makes each level contribute only its own fields.
            for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields Unity would serialise are filled: public ones not marked
                    // NonSerialized, or private ones marked SerializeField.
                    if (field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)) continue;
                    // Hidden fields and fields that already hold a value, including those set by
                    // an earlier Wire or a constructor, are left alone.
                    if (field.GetCustomAttribute<HideInInspector>() != null || field.GetValue(component) != null) continue;
                    object value = Create(field.FieldType, field.Name, component, depth);
                    if (value != null) field.SetValue(component, value);
                }
            }
        }

        private static object Create(Type type, string name, Component owner, int depth)
        {
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                // Arrays of particle systems or clips get one element named after the field with 0
                // appended; other arrays stay empty.
                bool one = element == typeof(ParticleSystem) || element == typeof(AudioClip);
                Array array = Array.CreateInstance(element, one ? 1 : 0);
                if (one) array.SetValue(Create(element, name + "0", owner, depth), 0);
                return array;
            }
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 4410, 1, 44100, false);
            if (type == typeof(GameObject)) return NewChild(owner.gameObject, name);
            if (type == typeof(Transform)) return NewChild(owner.gameObject, name).transform;
            if (type == typeof(RectTransform)) return NewChild(owner.gameObject, name).AddComponent<RectTransform>();
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Abstract types can't be added. The depth bound stops chains of scripts that
                // reference further scripts, giving null beyond six levels.
                if (type.IsAbstract || depth > 6) return null;
                // If the field's type requires a component that the owner is, the field's
                // component goes on the owner's own object rather than on a child.
                bool sameObject = type.GetCustomAttributes<RequireComponent>().Any(r => RequiredTypes(r).Any(t => t.IsInstanceOfType(owner)));
                GameObject host = sameObject ? owner.gameObject : NewChild(owner.gameObject, name);
                // An existing component of that type on the host is reused instead of adding a
                // second.
                Component made = host.GetComponent(type) ?? host.AddComponent(type);
                if (made is Canvas) host.AddComponent<GraphicRaycaster>();
                // Particle systems get one burst of 10 at time 0, and Animation components get a
                // one-second clip named after the field.
                if (made is ParticleSystem particles) particles.emission.SetBursts(new[] { new ParticleSystem.Burst(0, 10) });
                if (made is Animation animation) animation.clip = new AnimationClip { name = name, length = 1f };
                // Only the game's own scripts are wired in turn, one level deeper; Unity
                // components keep their defaults.
                if (type.Namespace != null && type.Namespace.StartsWith("LORRETEC")) Wire(made, depth + 1);
                return made;
            }
            // Any other field type, such as ScriptableObjects, strings or numbers, is left unset.
            return null;
        }

        /// <summary>
        /// Reads, through reflection, every Type held by a RequireComponent attribute, skipping the
        /// slots that are empty.
        /// </summary>
        private static IEnumerable<Type> RequiredTypes(RequireComponent require) =>
            typeof(RequireComponent).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => f.FieldType == typeof(Type)).Select(f => (Type)f.GetValue(require)).Where(t => t != null);
    }
}
