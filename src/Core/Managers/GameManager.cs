/*
 * Starts the game as a persistent singleton. It creates the UI holder, adds every manager as a
 * component on its own GameObject and exposes them to other code through GameManager.Instance.
 * After setup it starts the Facebook SDK and checks Firebase dependencies, then opens an analytics
 * session on start and whenever the app resumes. It also receives TimeManager's running/stopped
 * notifications, which it uses to time sessions, update the consecutive-days streak and save
 * player data.
 */
using System;
using System.Collections;
using Facebook.Unity;
using Firebase;
using UnityEngine;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Core.Managers
{
    public class GameManager : MonoBehaviour
    {
        public const bool GAME_PAID_VERSION = false;

        private UIHolder uiHolder;
        /// <summary>
        /// Set by the first instance to wake; the managers reach each other through it.
        /// </summary>
        private static GameManager instance;

        private NavigationManager navigationManager;
        private InGameUiObjectsManager inGameUiObjectsManager;
        private ObjectPoolManager objectPoolManager;
        private DataManager dataManager;
        private TimeManager timeManager;
        private AchievementsManager achievementsManager;
        private AdManager adManager;
        private AnalyticsManager analyticsManager;
        private PurchaseManager purchaseManager;
        private PushNotificationManager pushNotificationManager;
        private SoundManager soundManager;
        private DebugManager debugManager;

        private string version;
        private bool isReady;




        #region Getters / Setters

        public static GameManager Instance => instance;

        public NavigationManager NavigationManager => navigationManager;
        public InGameUiObjectsManager InGameUiObjectsManager => inGameUiObjectsManager;
        public ObjectPoolManager ObjectPoolManager => objectPoolManager;
        public DataManager DataManager => dataManager;
        public TimeManager TimeManager => timeManager;
        public AchievementsManager AchievementsManager => achievementsManager;
        public AdManager AdManager => adManager;
        public AnalyticsManager AnalyticsManager => analyticsManager;
        public PurchaseManager PurchaseManager => purchaseManager;
        public PushNotificationManager PushNotificationManager => pushNotificationManager;
        public SoundManager SoundManager => soundManager;
        public DebugManager DebugManager => debugManager;
        public string Version => version;
        /// <summary>
        /// True once all managers are added, before Facebook and Firebase have finished
        /// initialising.
        /// </summary>
        public bool IsReady => isReady;

        /// <summary>
        /// Written from the Firebase dependency check's continuation and copied into
        /// AnalyticsManager there.
        /// </summary>
        public bool FirebaseIsAvailable { get; set; }

        #endregion






        private void Awake()
        {
            if (instance == null)
            {
                // Later copies, for example from loading a scene that also holds this object,
                // destroy themselves, so only the first one survives scene loads.
                DontDestroyOnLoad(gameObject);
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private IEnumerator Start()
        {
            // The session starts only after Initialize completes, so isReady is already true here.
            yield return Initialize();

            StartAnalyticSession();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only a resume acts here; pausing does nothing. StartAnalyticSession does nothing
            // until isReady, so a resume that arrives before setup is ignored.
            if (!pauseStatus)
            {
                StartAnalyticSession();
            }
        }

        private IEnumerator Initialize()
        {
            version = Application.version;

            // The navigation and in-game UI managers are initialised with this holder, so it must
            // be created before them.
            uiHolder = Instantiate((GameObject)Resources.Load(UIHolder.ResourcePath, typeof(GameObject))).GetComponent<UIHolder>();
            uiHolder.transform.SetParent(transform);

            navigationManager = gameObject.AddComponent<NavigationManager>();
            navigationManager.Initialize(uiHolder);

            inGameUiObjectsManager = gameObject.AddComponent<InGameUiObjectsManager>();
            inGameUiObjectsManager.Initialize(uiHolder);

            objectPoolManager = gameObject.AddComponent<ObjectPoolManager>();

            dataManager = gameObject.AddComponent<DataManager>();

            timeManager = gameObject.AddComponent<TimeManager>();

            achievementsManager = gameObject.AddComponent<AchievementsManager>();

            adManager = gameObject.AddComponent<AdManager>();

            analyticsManager = gameObject.AddComponent<AnalyticsManager>();

            purchaseManager = gameObject.AddComponent<PurchaseManager>();

            pushNotificationManager = gameObject.AddComponent<PushNotificationManager>();

            debugManager = gameObject.AddComponent<DebugManager>();

            soundManager = gameObject.AddComponent<SoundManager>();
            soundManager.SetVolumesFromSettings();

            // Registered after every manager exists, because the handler uses DataManager and
            // AchievementsManager.
            timeManager.SetApplicationStatusChanged(ApplicationStatusChangedHandler);

            isReady = true;

            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    Debug.Log("FB.Init:" + FB.IsInitialized);
                }, OnHideUnity);
            }

            // Until this check completes, FirebaseIsAvailable stays false and analytics events are
            // dropped. Messaging is only initialised when the status is Available.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                FirebaseIsAvailable = dependencyStatus == DependencyStatus.Available;
                AnalyticsManager.FirebaseIsAvailable = FirebaseIsAvailable;

                if (FirebaseIsAvailable)
                    pushNotificationManager.InitializeFirebaseMessaging();
                else
                    Debug.LogError(String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            });

            yield return null;
        }

        private void ApplicationStatusChangedHandler(bool isRunning)
        {
            if (isRunning)
            {
                // Unscaled time is used, so the session length measured on stop ignores timeScale
                // changes such as the pause set in OnHideUnity.
                DataManager.PlayerSessionData.startGameTime = Time.unscaledTime;
                DataManager.PlayerSessionData.startGameDate = DateTime.UtcNow;

                // Passing the start plus one second makes both checks use almost the same moment,
                // so the streak updates as the session starts if a day has passed.
                CheckAndUpdateDaysInARow(DataManager.PlayerSessionData.startGameDate, DataManager.PlayerSessionData.startGameDate.AddSeconds(1));
            }
            else
            {
                // Minutes since this session started, truncated: 150 s gives 2.
                float breakTimeInSeconds = Time.unscaledTime - DataManager.PlayerSessionData.startGameTime;
                AchievementsManager.TakedNoBreaks((int)(breakTimeInSeconds / 60));

                CheckAndUpdateDaysInARow(DataManager.PlayerSessionData.startGameDate, DateTime.UtcNow);

                DataManager.SavePlayerData();
            }
        }

        private void CheckAndUpdateDaysInARow(DateTime startSession, DateTime endSession)
        {
            // Spans count elapsed 24-hour periods since lastPlayedDay, not calendar days.
            double daysSpan = (startSession - DataManager.PlayerData.lastPlayedDay).TotalDays;

            // More than 2 days since the last counted day, for example 2.5, resets the streak to 0
            // and makes the daily reward available again.
            if (daysSpan > 2)
            {
                DataManager.PlayerData.lastPlayedDay = DateTime.UtcNow;
                DataManager.PlayerData.playedDaysInARow = 0;
                DataManager.PlayerData.dailyRewardBonusReceived = false;
            }
            else
            {
                // At least one day since lastPlayedDay, at either session start or session end,
                // advances the streak. If lastPlayedDay was 0.6 days before the start and the app
                // stops 0.5 days later, daysSpanAtEnd is 1.1, so the count goes up on stop.
                double daysSpanAtEnd = (endSession - DataManager.PlayerData.lastPlayedDay).TotalDays;

                if (daysSpan >= 1 || daysSpanAtEnd >= 1)
                {
                    // lastPlayedDay moves to the session end, so the next day is counted from
                    // there. Achievements receive the new count plus one.
                    DataManager.PlayerData.lastPlayedDay = endSession;
                    DataManager.PlayerData.playedDaysInARow++;
                    AchievementsManager.PlayedDaysInARow(DataManager.PlayerData.playedDaysInARow + 1);
                    DataManager.PlayerData.dailyRewardBonusReceived = false;
                }
            }
        }

        private void StartAnalyticSession()
        {
            if (isReady)
                analyticsManager.StartSession();
        }

        private void OnHideUnity(bool isGameShown)
        {
            if (!isGameShown)
            {
                // Freezes gameplay while the Facebook SDK hides the game, and restores normal
                // speed once the game is shown again.
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }
}
