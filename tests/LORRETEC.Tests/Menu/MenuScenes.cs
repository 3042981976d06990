/*
 * The main menu and the campaign level briefing as their scenes hold them, built in code on top of the start
 * (StartScene), with the view-controller prefabs the scripts load from Resources. Art is not part of the scripts:
 * each UI reference is an empty object of its type.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.CampaignLevelInfo;
using LORRETEC.Game.Camera;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Model;
using LORRETEC.Game.Scenes;
using LORRETEC.Host;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.Controllers.Menu;
using LORRETEC.Ui.Controllers.Shared;
using LORRETEC.Ui.View.Game;
using LORRETEC.Ui.View.Menu;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Menu
{
    /// <summary>
    /// The tests bring these helpers in with using static. Open and OpenBriefing go through Start,
    /// which registers the prefabs and both scene builders before loading. Fill supplies the
    /// serialized references the scripts expect, so the game code runs on empty objects.
    /// </summary>
    public static class MenuScenes
    {
        /// <summary>
        /// One frame at 30 frames per second; this is the step the tests pass to Engine.Step.
        /// </summary>
        public const float Frame = 1f / 30f;
        /// <summary>
        /// These are given to the chalkboard and the settings blueprint, so tests can state
        /// expected experience, e.g. 130 + 10 after one ad.
        /// </summary>
        public const int ExperiencePerAd = 10;
        public const int FollowBonus = 15;
        /// <summary>
        /// The briefing gets four zombie cameras. Level 2 in LevelEnemies lists five enemies, one
        /// more than this.
        /// </summary>
        public const int ZombieCameras = 4;
        /// <summary>
        /// Each name becomes one button under the settings language list, with I2's SetLanguage
        /// given the same name.
        /// </summary>
        public static readonly string[] Languages = { "English", "Deutsch", "Français" };

        /// <summary>Level 1 shows two zombies, level 2 more than there are cameras.</summary>
        public static readonly EnemyIdType[][] LevelEnemies =
        {
            new[] { EnemyIdType.GenericZombie, EnemyIdType.CharacterZombie },
            new[] { EnemyIdType.CharacterZombie, EnemyIdType.GenericZombie, EnemyIdType.GenericZombie, EnemyIdType.CharacterZombie, EnemyIdType.GenericZombie }
        };

        /// <summary>
        /// The expression is read again on each use, so it follows the GameManager of the current
        /// world.
        /// </summary>
        public static DataManager Data => GameManager.Instance.DataManager;

        /// <summary>Starts the game, lets prepare change the saved state, then loads the main menu.</summary>
        public static MainMenuScene Open(Action<DataManager> prepare = null)
        {
            Start(prepare, SceneNames.MAIN);
            return Object.FindObjectOfType<MainMenuScene>();
        }

        /// <summary>The menu of a player who has seen the intro, answered the personal-data popup and had today's reward.</summary>
        public static MainMenuScene OpenSettled(Action<DataManager> prepare = null)
        {
            // The three flags are set before the caller's prepare runs, so a test can still
            // override any of them.
            MainMenuScene menu = Open(data =>
            {
                data.PlayerSessionData.initialMainMenuAnimationPlayed = true;
                data.PlayerData.gdprCompliancePopupWasShown = true;
                data.PlayerData.dailyRewardBonusReceived = true;
                prepare?.Invoke(data);
            });
            // After the load, 0.2 s more runs so the menu's opening frames are done before the
            // test acts.
            Engine.Run(0.2f);
            return menu;
        }

        /// <summary>The briefing of a campaign level, as choosing it in the menu opens it.</summary>
        public static CampaignLevelInfoViewController OpenBriefing(int level)
        {
            // The session is set as choosing this level on Easy in Campaign mode would set it,
            // before the briefing scene loads.
            Start(data => data.PlayerSessionData.StartNewLevel(level, GameDifficultyType.Easy, GameModeType.Campaign), SceneNames.CAMPAIGN_LEVEL_INFO);
            return Object.FindObjectOfType<CampaignLevelInfoViewController>();
        }

        /// <summary>
        /// The order matters. The start scene is prepared, prefabs and both scene builders are
        /// registered, and half a second runs so the start has its DataManager. Only then does
        /// prepare change the data, before the target scene loads and reads it.
        /// </summary>
        private static void Start(Action<DataManager> prepare, string scene)
        {
            StartScene.Prepare();
            RegisterViewControllers();
            SceneManager.RegisterScene(SceneNames.MAIN, BuildMainMenu);
            SceneManager.RegisterScene(SceneNames.CAMPAIGN_LEVEL_INFO, BuildCampaignLevelInfo);
            Engine.Run(0.5f);
            prepare?.Invoke(Data);
            SceneManager.LoadScene(scene);
            // One frame is stepped after the load, before callers look up the scene's objects.
            Engine.Step(Frame);
        }

        /// <summary>
        /// Unity's FindObjectOfType returns null when no active object has the type; the popup
        /// tests rely on this to check that a view has closed.
        /// </summary>
        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        /// <summary>Waits (a bounded number of frames) for GameManager's Firebase check to start messaging.</summary>
        public static void WaitForMessaging()
        {
            // This makes up to 100 tries, each sleeping 5 ms and stepping one frame. It stops as
            // soon as the "gameplay_events" topic is subscribed. If the topic never appears, it
            // ends without an error.
            for (int i = 0; i < 100 && !Firebase.Messaging.FirebaseMessaging.SubscribedTopics.Contains("gameplay_events"); i++)
            {
                System.Threading.Thread.Sleep(5);
                Engine.Step(Frame);
            }
        }

        /// <summary>A touch on the object, as the camera's tap reports it.</summary>
        public static void Tap(Component tappable, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                // Each tap calls OnTap on the object's own TouchListener and skips the camera's
                // screen hit, so the object's screen position plays no part.
                tappable.GetComponent<TouchListener>().OnTap();
            }
        }

        #region Main menu

        private static void BuildMainMenu()
        {
            // The CameraPathMover moves the rig, and the controller sits on the child camera. Path
            // tests therefore read the rig's position, while drag tests read the camera's own
            // rotation and local position.
            var rig = new GameObject("CameraRig").AddComponent<CameraPathMover>();
            GameObject cameraObject = Child(rig.gameObject, "Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<UnityEngine.Camera>();
            cameraObject.AddComponent<AudioListener>();
            MainMenuCameraController camera = Fill(cameraObject.AddComponent<MainMenuCameraController>());
            // These speeds are what MenuCameraTests' expected angles, offsets and zoom are worked
            // out from.
            camera.rotationSpeed = 1f;
            camera.movementSpeed = 0.01f;
            camera.scaleSpeed = 1f;

            MainMenuScene scene = Fill(new GameObject("MainMenuScene").AddComponent<MainMenuScene>());
            scene.mainMenuMusic = Clip("MainMenuMusic");
            scene.mainMenuAmbience = Clip("MainMenuAmbience");
            scene.playerStatsChalkBoard.experiencePerAdVideo = ExperiencePerAd;
            scene.settingsBlueprintMenuController.expBonus = FollowBonus;
            RectTransform languages = scene.settingsBlueprintMenuController.languageScrollableList.GetComponent<ScrollRect>().content;
            languages.sizeDelta = new Vector2(300, 100);
            foreach (string name in Languages)
            {
                GameObject button = Child(languages.gameObject, name);
                button.AddComponent<RectTransform>();
                button.AddComponent<I2.Loc.SetLanguage>()._Language = name;
                // Fill gives each LanguageButton a fresh changeLanguageEvent, which is then wired
                // to the blueprint's ChangeLanguage.
                Fill(button.AddComponent<LanguageButton>()).changeLanguageEvent.AddListener(scene.settingsBlueprintMenuController.ChangeLanguage);
            }
            scene.notificationMenuController.eventNotificationBoxPrefab.gameObject.SetActive(false);
            scene.notificationMenuController.rewardNotificationBoxPrefab.gameObject.SetActive(false);

            LevelSelection levels = scene.levelSelection;
            // Each material gets its own name so a photo's locked or unlocked look can be told
            // apart.
            levels.unlockCampaignMaterial = new Material { name = "UnlockCampaign" };
            levels.lockCampaignMaterial = new Material { name = "LockCampaign" };
            levels.unlockSurvivalMaterial = new Material { name = "UnlockSurvival" };
            levels.lockSurvivalMaterial = new Material { name = "LockSurvival" };
            // There are three photos for levels 1 to 3, placed at x = 3, 4 and 5 on the z = 5
            // plane. Each has one MeshRenderer to take a material, and its difficulty menu starts
            // hidden.
            levels.photos = Enumerable.Range(1, 3).Select(level =>
            {
                LevelPhoto photo = Fill(Child(levels.gameObject, "Photo" + level).AddComponent<LevelPhoto>());
                photo.levelNumber = level;
                photo.transform.position = new Vector3(2 + level, 0, 5);
                photo.renderers = new Renderer[] { photo.gameObject.AddComponent<MeshRenderer>() };
                photo.difficultyMenu.Hide();
                // GetComponent must find a ScaleAnimation on the photo's object; Fill would throw
                // on null.
                Fill(photo.GetComponent<LORRETEC.Game.Effects.ScaleAnimation>());
                return photo;
            }).ToArray();

            // These limits are shared by every scenario except notification: ±30 horizontally, ±10
            // vertically, zoom up to 0.5.
            var rotation = new CameraLimits { minHorizontalValue = -30, maxHorizontalValue = 30, minVerticalValue = -10, maxVerticalValue = 10, maxZoom = 0.5f };
            GameObject room = scene.gameObject;
            // Most scenario paths start at the origin and end one unit away on their own axis. The
            // tappables sit on the z = 5 plane on a 3-unit grid, each with its own BoxCollider.
            scene.settings = new MainMenuSceneSettings
            {
                cameraMover = rig,
                roomAnimator = Child(room, "Room").AddComponent<Animator>(),
                inventoryAndZombieInfoAnimator = Child(room, "InventoryAndZombieInfo").AddComponent<Animator>(),
                creditsFolderMenu = Fill(Child(room, "Credits").AddComponent<CreditsFolderMenu>()),
                fullRoomViewFocus = Point(room, "FullRoomFocus", new Vector3(0, 0, 20)),
                initialAnimationFocus = Point(room, "IntroFocus", new Vector3(0, 0, 30)),
                initialScenario = Scenario(room, "Intro", new Vector3(0, 0, -1), Vector3.zero, rotation),
                modeScenario = Scenario(room, "Mode", Vector3.zero, new Vector3(1, 0, 0), rotation),
                levelSelectScenario = Scenario(room, "LevelSelect", new Vector3(1, 0, 0), new Vector3(2, 0, 0), rotation),
                levelSelectBackPath = Path(room, "LevelSelectBack", Vector3.zero, new Vector3(2, 0, 0)),
                playerStatsScenario = Scenario(room, "PlayerStats", Vector3.zero, new Vector3(-1, 0, 0), rotation),
                settingsScenario = Scenario(room, "Settings", Vector3.zero, new Vector3(0, 1, 0), rotation),
                filingCabinetScenario = Scenario(room, "FilingCabinet", Vector3.zero, new Vector3(0, -1, 0), rotation),
                notificationScenario = Scenario(room, "Notification", Vector3.zero, new Vector3(-2, 0, 0),
                    new CameraLimits { movementInsteadOfRotation = true, minHorizontalValue = -1, maxHorizontalValue = 1, minVerticalValue = -1, maxVerticalValue = 1, maxZoom = 0.5f }),
                levelsCollectionTappableObject = Tappable<TappableObject>(room, "LevelsCollection", new Vector3(-3, 0, 5)),
                playerStatsTappableObject = Tappable<TappableObject>(room, "PlayerStats", new Vector3(3, 0, 5)),
                settingsTappableObject = Tappable<TappableObject>(room, "Settings", new Vector3(0, 0, 5)),
                filingCabinetTappableObject = Tappable<TappableObject>(room, "FilingCabinet", new Vector3(0, 3, 5)),
                inventoryTappableObject = Tappable<TappableObject>(room, "Inventory", new Vector3(0, -3, 5)),
                notificationTappableObject = Tappable<TappableObject>(room, "Notification", new Vector3(3, 3, 5))
            };

            // These three objects are not stored in the settings; they only have to exist in the
            // room.
            Tappable<NoAdTestingTappableObject>(room, "NoAdTesting", new Vector3(-3, 3, 5));
            Tappable<PushNotificationTestingTappableObject>(room, "PushNotificationTesting", new Vector3(-3, -3, 5));
            Tappable<UnlockNextCampaignLevelTappableObject>(room, "UnlockNextCampaignLevel", new Vector3(3, -3, 5));
        }

        /// <summary>
        /// The path runs from 'from' to 'to', and the focus lies 20 units beyond 'to' in z.
        /// Example: Settings gives a path from (0,0,0) to (0,1,0) with its focus at (0,1,20).
        /// </summary>
        private static CameraScenario Scenario(GameObject room, string name, Vector3 from, Vector3 to, CameraLimits limits) => new CameraScenario
        {
            path = Path(room, name + "Path", from, to),
            focus = Point(room, name + "Focus", to + new Vector3(0, 0, 20)),
            limits = limits
        };

        private static UnitsPath Path(GameObject room, string name, Vector3 from, Vector3 to)
        {
            // The path holds exactly two points, Start and End, as children of the path object.
            UnitsPath path = Child(room, name).AddComponent<UnitsPath>();
            path.Points.Add(Point(path.gameObject, "Start", from));
            path.Points.Add(Point(path.gameObject, "End", to));
            return path;
        }

        private static Transform Point(GameObject parent, string name, Vector3 position)
        {
            Transform point = Child(parent, name).transform;
            // This is a world position; SetParent in Child keeps local values, and the room sits
            // at the origin.
            point.position = position;
            return point;
        }

        private static T Tappable<T>(GameObject room, string name, Vector3 position) where T : Component
        {
            T tappable = Child(room, name).AddComponent<T>();
            tappable.transform.position = position;
            // Unity's default BoxCollider is a 1-unit cube around the object, which gives the
            // camera's tap something to hit.
            tappable.gameObject.AddComponent<BoxCollider>();
            return tappable;
        }

        /// <summary>
        /// 4410 samples at 44100 Hz on one channel make a clip of 0.1 s.
        /// </summary>
        private static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        #endregion

        #region Campaign level briefing

        private static void BuildCampaignLevelInfo()
        {
            StartScene.BuildMainCamera();
            var scene = new GameObject("CampaignLevelInfoScene").AddComponent<CampaignLevelInfoScene>();
            scene.zombieInfoCameras = Enumerable.Range(0, ZombieCameras)
                .Select(i => Fill(Child(scene.gameObject, "ZombieInfoCamera" + i).AddComponent<ZombieInfoCamera>()))
                .ToArray();
            scene.zombieStorage = Child(scene.gameObject, "ZombieInfoStorage").AddComponent<ZombieInfoStorage>();
            // There is one storage item for each EnemyIdType, each with an asset named after the
            // id. So every enemy a level lists has a prefab, whatever LevelEnemies holds.
            scene.zombieStorage.zombies = Enum.GetValues(typeof(EnemyIdType)).Cast<EnemyIdType>()
                .Select(id => new ZombieInfoStorage.ZombieInfoItem { enemyId = id, zombiePrefab = Engine.CreateAsset(id.ToString()) })
                .ToArray();
            // Level n takes LevelEnemies[n - 1], as the summary on LevelEnemies reads.
            scene.settings = new CampaignLevelInfoSceneSettings
            {
                levels = LevelEnemies.Select(enemies => new CampaignLevelInfoSceneSettings.LevelInfoItem { enemies = enemies }).ToArray()
            };
        }

        #endregion

        #region View controllers

        private static void RegisterViewControllers()
        {
            Engine.Build(() =>
            {
                Prefab<MainMenuViewController>(MainMenuViewController.ResourcePath);
                Prefab<GDPRComplianceViewController>(GDPRComplianceViewController.ResourcePath);
                Prefab<ConfirmationViewController>(ConfirmationViewController.ResourcePath);
                Prefab<DebugInfoViewController>(DebugInfoViewController.ResourcePath);
                Prefab<RateMenuViewController>(RateMenuViewController.ResourcePath);
                Prefab<CampaignCompleteViewController>(CampaignCompleteViewController.ResourcePath);
                // Fill runs first so the animator exists. The close event is then added on the
                // animator's object, where MenuPopupTests looks it up.
                Prefab<PlayerBackpackViewController>(PlayerBackpackViewController.ResourcePath, backpack =>
                    Fill(backpack).animator.gameObject.AddComponent<PlayerBackpackAnimationEvent>());
                Prefab<DailyRewardViewController>(DailyRewardViewController.ResourcePath, daily =>
                {
                    // There are five day views, one per day of the reward values set below.
                    daily.dayViews = Enumerable.Range(1, 5).Select(day => Fill(Child(daily.gameObject, "Day" + day).AddComponent<RewardDayView>())).ToArray();
                    daily.day1GoldReward = 100;
                    daily.day2HealthPackAmountReward = 1;
                    daily.day3ExpReward = 40;
                    daily.day4GoldReward = 150;
                    daily.day4HealthPackAmountReward = 1;
                    daily.day5GoldReward = 200;
                    daily.day5HealthPackAmountReward = 2;
                    daily.day5ExpReward = 60;
                    daily.percentageIncreasePerLevel = 5;
                });
                Prefab<CampaignLevelInfoViewController>(CampaignLevelInfoViewController.ResourcePath, info =>
                {
                    // Add gives the ScrollRect a Content child; it is 1600 wide, enough for four
                    // 400-wide zombie boxes side by side, as many as ZombieCameras.
                    info.scrollRect = (ScrollRect)Add(Child(info.gameObject, "ScrollRect"), typeof(ScrollRect));
                    info.scrollRect.content.gameObject.AddComponent<HorizontalLayoutGroup>();
                    info.scrollRect.content.sizeDelta = new Vector2(1600, 600);
                    info.scrollAnimation = info.scrollRect.gameObject.AddComponent<CampaignLevelInfoScrollAnimation>();
                    info.scrollButtons = new[] { Child(info.gameObject, "Left").AddComponent<Image>(), Child(info.gameObject, "Right").AddComponent<Image>() };
                    // Fill must run before zombieInfoPrefab is read, because it is what creates
                    // that object.
                    Fill(info).zombieInfoPrefab.gameObject.SetActive(false);
                    info.zombieInfoPrefab.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
                });
            });
        }

        private static void Prefab<T>(string path, Action<T> setup = null) where T : MonoBehaviour
        {
            // The asset is named after the type and given a RectTransform, as a UI prefab root
            // has.
            GameObject root = Engine.CreateAsset(typeof(T).Name);
            root.AddComponent<RectTransform>();
            T controller = root.AddComponent<T>();
            if (setup != null)
            {
                // Setup runs before Fill. Fill skips fields that already hold a value, so what
                // setup assigns stays as it is.
                setup(controller);
            }
            Fill(controller);
            // The root is registered under the controller's ResourcePath, which the game loads it
            // from.
            Resources.Register(path, root);
        }

        #endregion

        #region Filling references

        /// <summary>
        /// Gives each empty serialized reference of a game script what the scene or prefab holds there: a child with
        /// the component the field names (a game script's own references filled in turn), a child object, an empty
        /// array or a fresh event, as the editor saves them.
        /// </summary>
        public static T Fill<T>(T script) where T : Component
        {
            // Without DeclaredOnly, reflection returns public fields from base classes but private
            // ones only from the script's own class. So a private serialized field declared in a
            // base class is left empty.
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type type = field.FieldType;
                // Only public fields or fields marked SerializeField are touched, and only while
                // they are still null, so values already set by setup or the builders are kept.
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(script) != null)
                {
                    continue;
                }

                if (type == typeof(GameObject))
                {
                    // A GameObject field gets a child named after the field, e.g. a field
                    // "inactiveBoxBackground" becomes a child of that name.
                    field.SetValue(script, Child(script.gameObject, field.Name));
                }
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // A field of a concrete Component type gets its own child named after the
                    // field, with that component added. Abstract types and types of any other kind
                    // are left null.
                    field.SetValue(script, Add(Child(script.gameObject, field.Name), type));
                }
                else if (type.IsArray)
                {
                    // Arrays become empty arrays of the element type rather than null.
                    field.SetValue(script, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (typeof(UnityEventBase).IsAssignableFrom(type))
                {
                    field.SetValue(script, Activator.CreateInstance(type));
                }
            }
            return script;
        }

        private static Component Add(GameObject target, Type type)
        {
            // Each added component sits on a RectTransform, as UI does. A Button also gets an
            // Image, which tests read as its raycastTarget.
            target.AddComponent<RectTransform>();
            if (type == typeof(Button))
            {
                target.AddComponent<Image>();
            }
            Component component = target.AddComponent(type);
            // Any ScrollRect gets a Content child as its content, so code that reads
            // scrollRect.content finds an object.
            if (target.GetComponent<ScrollRect>() is ScrollRect scroll)
            {
                scroll.content = Child(target, "Content").AddComponent<RectTransform>();
            }
            // Recursion only goes into scripts from the game's own assembly; Unity and plugin
            // components are left as they are.
            if (type.Assembly == typeof(MainMenuScene).Assembly)
            {
                Fill(component);
            }
            return component;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Passing false keeps the child's local values, so a new child sits at its parent's
            // position.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        #endregion
    }
}
