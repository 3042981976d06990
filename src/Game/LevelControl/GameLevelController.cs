/*
 * Runs a single level: it keeps health, gold and the wave counter, starts waves through an enemy
 * spawner, and reacts to the spawner's callbacks for spawned, killed and escaped enemies and grave
 * taps. A wave ends when spawning has finished and the enemy list is empty. The level then either
 * wins or moves on to the next wave, with care-package upgrades and an optional autostart
 * countdown. User actions from the view (shop purchases, tower placement, upgrades, sales, item
 * commands, care packages, pause and speed) come in through the public User* methods, and each one
 * finishes by asking the view to redraw. Per-level counters live in the shared LevelGameplayData
 * and are folded into the saved player data after every wave, where they also feed the
 * achievement, leaderboard and analytics calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Commands;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;
using LORRETEC.Ui.Controllers.Game;

namespace LORRETEC.Game.LevelControl
{
    public class GameLevelController : MonoBehaviour
    {
        /// <summary>
        /// Multiplier applied to a tower's shop price after each purchase, so every further copy
        /// costs more; a 100-gold tower costs 115 next time.
        /// </summary>
        public const float RAISING_TOWER_PRICE = 1.15f;
        /// <summary>
        /// Multiplier applied to a defense item's price after each purchase; a 100-gold item costs
        /// 120 next time.
        /// </summary>
        public const float RAISING_ITEM_PRICE = 1.2f;
        /// <summary>
        /// Upper bound that the Health setter clamps to; the level also starts at this value.
        /// </summary>
        public const float MAX_HEALTH = 100;
        /// <summary>
        /// Health level at which the low-health ambience starts and stops. It is checked only when
        /// health crosses it, in either direction.
        /// </summary>
        public const float LOW_HEALTH_THRESHOLD = 20;

        /// <summary>
        /// Autostart countdowns in seconds for each difficulty; StartWaveAutostartCoroutine picks
        /// one of them.
        /// </summary>
        public const float WAVE_AUTOSTART_EASY_TIME = 30;
        public const float WAVE_AUTOSTART_NORMAL_TIME = 20;
        public const float WAVE_AUTOSTART_HARD_TIME = 20;
        public const float WAVE_AUTOSTART_ZOMBIED_TIME = 20;

        /// <summary>
        /// Star thresholds compared directly against Health. Because MAX_HEALTH is 100, a health
        /// value reads as a percentage.
        /// </summary>
        public const float CAMPAIGN_ONE_STAR_MIN_HEALTH_PERCENT = 65;
        public const float CAMPAIGN_TWO_STARS_MIN_HEALTH_PERCENT = 80;
        public const float CAMPAIGN_THREE_STARS_MIN_HEALTH_PERCENT = 95;
        
        /// <summary>
        /// Gold added to the player's backpack once, when the last campaign level is finished.
        /// </summary>
        public const int CAMPAIGN_COMPLETED_COINS_BONUS = 25000;

        private LorretecCameraController lorretecCameraController;
        private GridHolder gridHolder;
        private LevelDescription levelDescriptor;
        private IWaveDescriptionGenerator waveGenerator;
        private AudioClip levelMusic;
        private EnemySpawn enemySpawn;
        private LevelType levelType;
        
        private GameViewController view;

        private TowerModifiers towerModifiers;
        /// <summary>
        /// Commands keyed by id. Usable shop items and the care-package health reward look them up
        /// here, so InitializeCommands must have run before any of them is used.
        /// </summary>
        private Dictionary<CommandIdsType, BaseCommand> availableCommands;
        
        private List<Enemy> activeEnemies;
        private List<DefensiveTower> towers;
        /// <summary>
        /// Real prices of items made free on level 1, keyed by the shop item; UserPurchasedItem
        /// restores them once the free copy is bought.
        /// </summary>
        private Dictionary<ShopItem, int> startingPricesForFreeItems;
        private List<CarePackage> carePackages;

        private WaveStatusType waveStatus;
        /// <summary>
        /// Index into carePackages, or -1 when the level has no care packages; CurrentCarePackage
        /// returns null in that case.
        /// </summary>
        private int currentCarePackageIndex = -1;
        private Coroutine waveAutostartCoroutine;

        /// <summary>
        /// Number of waves per care-package upgrade period. The default is replaced in Initialize;
        /// zero turns off care-package upgrades.
        /// </summary>
        private int numberOfRoundsInPeriod = 10;

        /// <summary>
        /// Set on a win or loss so the game clock stops and LostLevel runs only once; cleared again
        /// when play continues from the current wave.
        /// </summary>
        private bool gameOver;
        
        private float health = MAX_HEALTH;
        private int gold;
        private int currentWave;
        private GameDifficultyType currentDifficulty;
        private GameModeType gameMode;
        private List<ShopItem> shopItems;
        /// <summary>
        /// Seconds left before the next wave starts by itself; -1 while no countdown is running.
        /// </summary>
        private float waveAutostartTime = -1;

        private DefensiveTower selectedTower;
        private TowerDescriptor towerDescriptorForInfoPanel;

        private int playerLevel;

        private bool musicDefenseItem;

        private bool gridVisible;

        /// <summary>
        /// The service accessors below look up GameManager.Instance on every access instead of
        /// caching the managers.
        /// </summary>
        private DataManager DataManager
        {
            get { return GameManager.Instance.DataManager; }
        }
        private AchievementsManager AchievementsManager
        {
            get { return GameManager.Instance.AchievementsManager; }
        }

        private NavigationManager NavigationManager
        {
            get { return GameManager.Instance.NavigationManager; }
        }

        private TimeManager TimeManager
        {
            get { return GameManager.Instance.TimeManager; }
        }

        private AdManager AdManager
        {
            get { return GameManager.Instance.AdManager; }
        }

        private AnalyticsManager AnalyticsManager
        {
            get { return GameManager.Instance.AnalyticsManager; }
        }

        private SoundManager SoundManager
        {
            get { return GameManager.Instance.SoundManager; }
        }

        private GameSoundEffectHolder GameSoundEffects
        {
            get { return GameManager.Instance.DataManager.GetGameSound(); }
        }

        private LevelGameplayData LevelGameplayData
        {
            get { return GameManager.Instance.DataManager.PlayerSessionData.levelGameplayData; }
        }

        public float Health
        {
            get { return health; }
            // Ambience changes compare the old stored health with the new, unclamped value, so
            // they fire only when the threshold is crossed. Falling below zero stops the ambience
            // immediately and ends the level. A value of exactly zero does not end it.
            private set
            {
                if (health >= LOW_HEALTH_THRESHOLD && value < LOW_HEALTH_THRESHOLD)
                {
                    SoundManager.PlayAmbience(GameSoundEffects.lowHealthAudio);
                }

                if (health < LOW_HEALTH_THRESHOLD && value >= LOW_HEALTH_THRESHOLD)
                {
                    SoundManager.StopAmbience(false);
                }

                // Only the upper bound is clamped, so an overheal of 30 at 90 health gives 100,
                // while damage can push health below zero.
                health = Mathf.Min(value, MAX_HEALTH);
                if (health < 0)
                {
                    SoundManager.StopAmbience(true);
                    LostLevel();
                }
            }
        }
        public int Gold
        {
            get { return gold; }
            // Only increases count toward earnedCoins. Going from 100 to 150 adds 50, and spending
            // gold adds nothing.
            set
            {
                if (value > gold)
                {
                    LevelGameplayData.earnedCoins += (value - gold);
                }
                gold = value;
            }
        }

        public int CurrentWave
        {
            get { return currentWave; }
        }
        public GameDifficultyType CurrentDifficulty
        {
            get { return currentDifficulty; }
        }
        public GameModeType GameMode
        {
            get { return gameMode; }
        }
        public int WaveAutostartTime
        {
            // Rounded for display; the internal countdown is fractional and drops by frame time.
            get { return Mathf.RoundToInt(waveAutostartTime); }
        }
        public List<ShopItem> ShopItems
        {
            get { return shopItems; }
        }
        public GameTimeType CurrentTimeStatus
        {
            get { return TimeManager.GetCurrentTimeStatus(); }
        }
        public DefensiveTower SelectedTower
        {
            get { return selectedTower; }
            // Selecting a tower, or clearing the selection, also closes the tower info panel, so
            // only one of the two is shown at a time.
            private set
            {
                selectedTower = value;
                towerDescriptorForInfoPanel = null;
            }
        }
        public TowerDescriptor TowerDescriptorForInfoPanel
        {
            get { return towerDescriptorForInfoPanel; }
            // SelectTower(null) ends up clearing towerDescriptorForInfoPanel through the
            // SelectedTower setter, so the new descriptor has to be assigned after that call or it
            // would be wiped straight away.
            private set
            {
                SelectTower(null);
                towerDescriptorForInfoPanel = value;
            }
        }
        public int PlayerLevel
        {
            get { return playerLevel; }
        }

		public bool MusicDefenseItem => musicDefenseItem;
        public CarePackage CurrentCarePackage
        {
            get { return currentCarePackageIndex == -1 ? null : carePackages[currentCarePackageIndex]; }
        }
        public bool GridVisible
        {
            get { return gridVisible; }
            // Toggles the grid object directly; TowerPlacingMode also shows the grid during
            // placement while this flag is off.
            private set
            {
                gridVisible = value;
                gridHolder.gameObject.SetActive(gridVisible);
            }
        }

        public int MaxWave
        {
            get { return waveGenerator.GetMaxWave(); }
        }
        
        /// <summary>
        /// Adds up level time and current-wave time from the TimeManager's game delta, so any time
        /// scale it applies is included. The clock stops once the level is won or lost.
        /// </summary>
        void Update()
        {
            if (!gameOver)
            {
                var dt = TimeManager.GetGameDeltaTime();
                LevelGameplayData.levelGameTime += dt;
                LevelGameplayData.levelGameTimeInCurrentWave += dt;
            }
        }

        /// <summary>
        /// Sets up the level in a fixed order. The spawner must exist before
        /// StartGameFromCurrentWave stops it, LevelGameplayData is cleared before that method fills
        /// in its timers, and the enemy list, spawner and tower modifiers must exist before
        /// InitializeCommands hands them to the commands.
        /// </summary>
        public void Initialize(GameViewController view, LevelDescription levelDescriptor, GridHolder gridHolder,
            WorldGround worldGround, AudioClip levelMusic, LevelType levelType)
        {
            currentDifficulty = DataManager.PlayerSessionData.currentDifficulty;
            gameMode = DataManager.PlayerSessionData.gameMode;

            activeEnemies = new List<Enemy>(100);
            towers = new List<DefensiveTower>(30);
            towerModifiers = new TowerModifiers();
            playerLevel = DataManager.PlayerData.GetLevel();
            this.levelType = levelType;
            
            this.view = view;
            this.gridHolder = gridHolder;
            this.levelDescriptor = levelDescriptor;
            this.levelMusic = levelMusic;

            waveGenerator = gameMode == GameModeType.Campaign
                ? levelDescriptor.waveGeneratorCampaign
                : levelDescriptor.waveGeneratorSurvival;

            // The generator receives MAX_HEALTH divided by the level's health-bar value for the
            // current mode.
            waveGenerator.Initialize(MAX_HEALTH / levelDescriptor.GetHealthBarValue(gameMode));

            lorretecCameraController = UnityEngine.Camera.main.GetComponent<LorretecCameraController>();

            InitializeCarePackages(levelDescriptor.GetCarePackageDescriptors(currentDifficulty, gameMode));
            numberOfRoundsInPeriod = levelDescriptor.GetNumberOfRoundsInPeriod(currentDifficulty, gameMode);

            // Tapping empty ground clears the tower selection.
            worldGround.SetTappedAction(() => SelectTower(null));

            enemySpawn = gameObject.AddComponent<EnemySpawn>();
            enemySpawn.Initialize(
                levelDescriptor.GetEnemyHealthMultiplier(currentDifficulty, gameMode),
                EnemySpawned,
                EnemyDied,
                EnemyTargetReached,
                GraveRewardReached
            );

            // Written to the field, not the Gold property, so the starting gold is not counted as
            // earned coins.
            gold = levelDescriptor.GetStartGold(currentDifficulty, gameMode);
            GridVisible = false;
            currentWave = 1;

            LevelGameplayData.Clear();
            StartGameFromCurrentWave();

            shopItems = GenerateShopItems();
            InitializeCommands();
            TowerPlacingMode(false);
            
            view.UpdateView();

            // The tutorial appears only on the first campaign level, and not after a restart.
            if (DataManager.PlayerSessionData.currentLevel == 1 && !DataManager.PlayerSessionData.levelRestarted)
            {
                view.ShowTutorial();
            }
        }

        public bool IsNextWaveReady()
        {
            return waveStatus == WaveStatusType.Ready;
        }

        /// <summary>
        /// The gameOver guard makes repeated lethal hits log and show the popup only once. The
        /// popup, with the player data update, is shown from the interstitial ad's callback, after
        /// the ad.
        /// </summary>
        private void LostLevel()
        {
            if (!gameOver)
            {
                gameOver = true;
                AnalyticsManager.LogPlayerDie(SceneManager.GetActiveScene().name, currentWave);
                AdManager.ShowInterstitialAd(() =>
                {
                    UpdatePlayerLevelData(true);
                    ShowGameOverPopup(false);
                });
            }
        }
        
        /// <summary>
        /// Stars, achievements and the victory popup are all handled in the ad callback.
        /// WaveCompleted has already run UpdatePlayerLevelData(false) for this final wave, so this
        /// second call finds the per-wave counters at zero.
        /// </summary>
        private void WinLevel()
        {
            gameOver = true;
            AdManager.ShowInterstitialAd(() =>
            {
                UpdatePlayerLevelData(true);
                SetupCampaignLevelStatus();
                AchievementsManager.CompleteLevel(DataManager.PlayerSessionData.currentLevel,
                    DataManager.PlayerSessionData.currentDifficulty);
                ShowGameOverPopup(true);
            });
        }
        
        /// <summary>
        /// Adds the current wave's time and kills to the saved player totals, then zeroes the
        /// per-wave counters so the next wave starts fresh. Only a finished wave, with isGameOver
        /// false, records the max round for levels above zero and grants experience; that
        /// experience passes through the double-income event before it is added to both the level
        /// total and the player. The leaderboard, the save and the achievement check run in every
        /// case.
        /// </summary>
        private void UpdatePlayerLevelData(bool isGameOver)
        {
            DataManager.PlayerData.totalGameTime += LevelGameplayData.levelGameTimeInCurrentWave;
            DataManager.PlayerData.AddKilledZombies(currentDifficulty, LevelGameplayData.totalKilledZombiesInCurrentWave);
            LevelGameplayData.totalKilledZombiesInCurrentWave = 0;
            LevelGameplayData.goldenGraveSpawnedInCurrentWave = 0;
            LevelGameplayData.levelGameTimeInCurrentWave = 0;
            if (!isGameOver)
            {
                if (DataManager.PlayerSessionData.currentLevel > 0)
                {
                    DataManager.PlayerData.SetMaxRound(
                        DataManager.PlayerSessionData.currentLevel, 
                        currentWave);
                }

                float experienceToGain = DataManager.PlayerData.gameplayEvents.doubleIncomes.GetExpIncome(levelDescriptor.GetExperiencePerWave(currentDifficulty, gameMode));
                LevelGameplayData.earnedLevelExperience += experienceToGain;
                DataManager.PlayerData.currentExperience += experienceToGain;
            }

            AchievementsManager.UpdateLeaderboardScore(DataManager.PlayerSessionData.currentLevel,
                currentDifficulty, LevelGameplayData.totalKilledZombies, DataManager.PlayerData.GetTotalKilledZombies(currentDifficulty));
            DataManager.SavePlayerData();
            CheckAchievements(false);
        }

        private void CheckAchievements(bool isGameOver)
        {
            // Reports every tower type's lifetime shot count, not only the shots from this level.
            foreach (KeyValuePair<TowerType, int> entry in DataManager.PlayerData.totalTowerShots)
            {
                AchievementsManager.TowerShotsCreated(entry.Key, entry.Value);
            }
            AchievementsManager.BuiltTowers(LevelGameplayData.builtTowers, isGameOver);
            AchievementsManager.PausedTimes(LevelGameplayData.numberOfPauses);
            AchievementsManager.HealthPackUsed(LevelGameplayData.numberOfUsingHealthPack);
            AchievementsManager.SurvivedWavesWithoutLosingAnyHealth(LevelGameplayData.wavesWithoutHealthLosing);
            AchievementsManager.TappedOnTombStonesInARow(LevelGameplayData.maxTappedOnTombInARow);
            AchievementsManager.CoinsEarned(LevelGameplayData.earnedCoins);
            // Max throws on an empty sequence, so the highest tower level is reported only when at
            // least one tower is standing.
            if (towers.Any())
            {
                AchievementsManager.TowerUpgraded(towers.Max(t => t.upgradableTower.GetCurrentLevel()));
            }
        }
        
        /// <summary>
        /// Builds the shop: the backpack entry first, then every tower, then the defense items
        /// allowed on this level type. Prices come from the sale event.
        /// </summary>
        private List<ShopItem> GenerateShopItems()
        {
            var isFirstLevel = (DataManager.PlayerSessionData.currentLevel == 1);
            startingPricesForFreeItems = new Dictionary<ShopItem, int>();
            TowerDescriptor[] towerDescriptors = DataManager.GetAllTowerDescriptors();
            DefenseItemDescriptor[] defenseItemDescriptors = DataManager.GetAllDefenseItemDescriptors();
            Core.Models.GameplayEvents.DefenseItemsSaleGameplayEvent itemsSaleGameplayEvent = DataManager.PlayerData.gameplayEvents.itemsSale;
            
            List<ShopItem> items = new List<ShopItem>(
                towerDescriptors.Length + defenseItemDescriptors.Length + 2);

            // The backpack is a free, always-purchased entry that UserUsedItem opens as a popup.
            items.Add(
                new ShopItem
                {
                    itemType = ShopItemType.PlayerBackpack,
                    price = 0,
                    previousPrice = 0,
                    status = ShopItemStatusType.Purchased,
                    sprite = DataManager.GetCommonPrefabs().playerBackpackSprite
                }
            );

            for (int i = 0; i < towerDescriptors.Length; i++)
            {
                items.Add(
                    new ShopItem
                    {
                        customView = ShopItemCustomViewId.None,
                        sprite = towerDescriptors[i].towerSprite,
                        status = ShopItemStatusType.СanBePurchased,
                        itemType = ShopItemType.Tower,
                        itemScriptableObject = towerDescriptors[i],
                        price = itemsSaleGameplayEvent.GetShopItemPrice(towerDescriptors[i].towerType, towerDescriptors[i].price)
                    });   
            }

            for (int i = 0; i < defenseItemDescriptors.Length; i++)
            {
                // availableOnLevels is treated as a bit mask; an item is skipped when none of its
                // bits match this level's type.
                if ((defenseItemDescriptors[i].availableOnLevels & levelType) == 0)
                {
                    continue;
                }
                ShopItem shopItem = new ShopItem
                    {
                        customView = defenseItemDescriptors[i].showView,
                        sprite = defenseItemDescriptors[i].itemSprite,
                        status = ShopItemStatusType.СanBePurchased,
                        itemType = defenseItemDescriptors[i].itemType == DefenseItemType.MapObject
                            ? ShopItemType.ItemMapObject
                            : ShopItemType.ItemUsable,
                        itemScriptableObject = defenseItemDescriptors[i],
                        price = itemsSaleGameplayEvent.GetShopItemPrice(defenseItemDescriptors[i].powerItemId,
                            defenseItemDescriptors[i].price)
                    }
                    ;

                // On level 1 such items start free, and their real price is stored so it can be
                // restored after the first purchase.
                if (isFirstLevel && defenseItemDescriptors[i].isFreeFirstTimeOnLevel1)
                {
                    startingPricesForFreeItems.Add(shopItem, shopItem.price);
                    shopItem.price = 0;
                }

                items.Add(shopItem);    
            }
            

            // Sorted by the numeric value of itemType, highest first, then by ascending price
            // inside each type. The view and the User* methods address items by their index in
            // this sorted list.
            items = items
                .OrderByDescending(i => i.itemType)
                .ThenBy(i => i.price).ToList();

            return items;
        }

        /// <summary>
        /// Builds one mutable CarePackage per descriptor, with reward values copied from the
        /// descriptor, and points at the first one. A null or empty array leaves the index at -1
        /// and carePackages unset.
        /// </summary>
        private void InitializeCarePackages(CarePackageDescriptor[] descriptors)
        {
            currentCarePackageIndex = -1;
            if (descriptors != null && descriptors.Length > 0)
            {
                currentCarePackageIndex = 0;
                carePackages = new List<CarePackage>(descriptors.Length);
                for (int i = 0; i < descriptors.Length; i++)
                {
                    carePackages.Add(
                        new CarePackage
                        {
                            descriptor = descriptors[i],
                            isRedeemed = false,
                            currentHealthRewardValue = descriptors[i].healthRewardValue,
                            currentExperienceRewardValue = descriptors[i].experienceRewardValue,
                            currentGoldRewardValue = descriptors[i].goldRewardValue
                        });
                }    
            }
        }
        
        /// <summary>
        /// Runs after currentWave has been incremented. With 10 rounds per period, the jump from
        /// wave 10 to 11 gives (11 - 1) % 10 == 0, which marks the end of a period. Every package
        /// is upgraded, redeemed or not.
        /// </summary>
        private void ApplyUpgradesToCarePackages()
        {
            if (numberOfRoundsInPeriod == 0 || CurrentCarePackage == null)
            {
                return;
            }

            var isLastWaveInPeriod = (currentWave - 1) % numberOfRoundsInPeriod == 0;
            var thisCarePackageRedeemed = CurrentCarePackage.isRedeemed;
            
            for (int i = 0; i < carePackages.Count; i++)
            {
                carePackages[i].Upgrade(isLastWaveInPeriod);
            }

            // The pointer moves on only if the current package was redeemed. At the last index it
            // moves only while package 0 is still unredeemed, and the wrap-around below returns it
            // to 0. With three packages, index 2 redeemed and package 0 open, it goes 2, then 3,
            // then 0; if package 0 is redeemed as well it stays at 2.
            if (thisCarePackageRedeemed)
            {
                if (currentCarePackageIndex < carePackages.Count-1 || !carePackages[0].isRedeemed)
                {
                    currentCarePackageIndex++;
                }
            }

            if (currentCarePackageIndex >= carePackages.Count)
            {
                currentCarePackageIndex = 0;
            }
            view.UpdateView();
        }
        
        /// <summary>
        /// Shows the grid while placing, or whenever the user has turned it on, and sets every
        /// tower's range visibility to match. The selected tower's range is always switched back on
        /// afterwards, so it stays visible even when placement mode ends.
        /// </summary>
        private void TowerPlacingMode(bool enable)
        {
            gridHolder.gameObject.SetActive(enable || GridVisible);
            for (int i = 0; i < towers.Count; i++)
            {
                towers[i].SetRangeVisibility(enable);
            }
            SetRangeVisibilityForSelectedTower(true);
        }

        /// <summary>
        /// Player data is updated before anything else so the finished wave's counters are saved
        /// before they are reset. In campaign mode the last wave wins the level and skips the
        /// per-wave advance. Survival keeps going past MaxWave.
        /// </summary>
        private void WaveCompleted()
        {
            UpdatePlayerLevelData(false);
            if (currentWave == MaxWave && GameMode == GameModeType.Campaign)
            {
                WinLevel();
                return;
            }
            currentWave++;
            LevelGameplayData.NewWave();
            towerModifiers.NextWave();
            waveStatus = WaveStatusType.Ready;
            ApplyUpgradesToCarePackages();
            StartWaveAutostartCoroutine();
            musicDefenseItem = true;
            view.UpdateView();

            // The grave-tap hint is shown once, on level 1 when wave 3 becomes ready, and stays
            // hidden after the saved flag is set.
            if (DataManager.PlayerSessionData.currentLevel == 1 && currentWave == 3 && !DataManager.PlayerData.graveTapInfoWasShown)
            {
                ShowGraveTapInfoPopup();
            }
        }
        
        /// <summary>
        /// A wave counts as complete only after the spawner has finished (ZombiesAreAlive) and the
        /// last enemy is gone, and not once the level is over. While enemies are still spawning, an
        /// empty list does not end the wave.
        /// </summary>
        private void RemoveEnemy(Enemy enemy)
        {
            activeEnemies.Remove(enemy);
            if (waveStatus == WaveStatusType.ZombiesAreAlive && !activeEnemies.Any() && !gameOver)
            {
                WaveCompleted();
            }
        }

        /// <summary>
        /// Only entering a pause increments the pause counter that feeds the pause achievement;
        /// resuming sets normal speed, not any earlier speed-up.
        /// </summary>
        private void Pause(bool pause)
        {
            if (pause)
            {
                LevelGameplayData.numberOfPauses++;    
            }
            TimeManager.SetTimeStatus(pause ? GameTimeType.Pause : GameTimeType.Normal);
        }
        
        /// <summary>
        /// Hides the range of the tower that was selected before, stores the new selection and
        /// shows its range. Passing null simply deselects.
        /// </summary>
        private void SelectTower(DefensiveTower defensiveTower)
        {
            SetRangeVisibilityForSelectedTower(false);
            SelectedTower = defensiveTower;
            SetRangeVisibilityForSelectedTower(true);
            view.UpdateView();
        }
        private void SetRangeVisibilityForSelectedTower(bool visible)
        {
            if (SelectedTower != null)
            {
                SelectedTower.SetRangeVisibility(visible);
            }
        }
        
        /// <summary>
        /// Resets live play state without touching the wave number, gold, towers or shop.
        /// Continuing after a loss therefore replays the current wave with full health.
        /// </summary>
        private void StartGameFromCurrentWave()
        {
            musicDefenseItem = true;
            towerModifiers.Clear();
            playerLevel = DataManager.PlayerData.GetLevel();

            LevelGameplayData.earnedLevelExperience = 0;
            LevelGameplayData.levelGameTime = 0;
            LevelGameplayData.levelGameTimeInCurrentWave = 0;
            
            PlayLevelMusic();
            enemySpawn.StopWave();
            waveStatus = WaveStatusType.Ready;
            gameOver = false;
            // Written to the field so the setter's loss check and threshold sounds are bypassed;
            // the ambience is stopped explicitly on the next statement instead.
            health = MAX_HEALTH;
            SoundManager.StopAmbience(false);
            for (int i = 0; i < activeEnemies.Count; i++)
            {
                activeEnemies[i].RemoveEnemy();
            }
            activeEnemies.Clear();
        }
        /// <summary>
        /// Keeps at most one shop item in the confirm state by returning any confirming item to
        /// purchasable. It also clears the care-package reward selection, so a shop confirmation
        /// and a package selection are never pending together.
        /// </summary>
        private void ResetShopItemsConfirmation()
        {
            for (int i = 0; i < shopItems.Count; i++)
            {
                if (shopItems[i].status == ShopItemStatusType.ConfirmPurchasing)
                {
                    shopItems[i].status = ShopItemStatusType.СanBePurchased;
                }
            }

            if (CurrentCarePackage != null)
            {
                CurrentCarePackage.selectedShopItem = CarePackageRewardType.None;
            }
        }

        /// <summary>
        /// Experience goes straight to the player and is saved at once. Gold goes through the Gold
        /// setter, so it counts as earned coins. Health runs the health-pack command. In every case
        /// the current package is then marked redeemed, which lets ApplyUpgradesToCarePackages move
        /// past it.
        /// </summary>
        private void RedeemCarePackage(CarePackageRewardType rewardType)
        {
            switch (rewardType)
            {
                case CarePackageRewardType.Experience:
                    DataManager.PlayerData.currentExperience += CurrentCarePackage.GetFullExperienceReward();
                    DataManager.SavePlayerData();
                    break;
                case CarePackageRewardType.Gold:
                    Gold += CurrentCarePackage.GetFullGoldRewar();
                    break;
                case CarePackageRewardType.Health:
                    StartHelathPackEffect();
                    break;
            }

            CurrentCarePackage.isRedeemed = true;
            
            view.UpdateView();
        }

        private void PlayLevelMusic()
        {
            if (levelMusic != null)
            {
                SoundManager.PlayMusic(levelMusic);
            }
            else
            {
                SoundManager.StopMusic(true);
            }
        }
        
        /// <summary>
        /// Any running countdown is stopped first, so there is never more than one. No countdown
        /// starts when autostart is off for this difficulty, or when the difficulty is not one of
        /// the four listed.
        /// </summary>
        private void StartWaveAutostartCoroutine()
        {
            StopWaveAutostartCoroutine();

            if (DataManager.PlayerData.GetAutostartOption(currentDifficulty) == false)
            {
                return;
            }
            
            switch (currentDifficulty)
            {
                case GameDifficultyType.Easy:
                    waveAutostartTime = WAVE_AUTOSTART_EASY_TIME;
                    break;
                case GameDifficultyType.Normal:
                    waveAutostartTime = WAVE_AUTOSTART_NORMAL_TIME;
                    break;
                case GameDifficultyType.Hard:
                    waveAutostartTime = WAVE_AUTOSTART_HARD_TIME;
                    break;
                case GameDifficultyType.ZombiED:
                    waveAutostartTime = WAVE_AUTOSTART_ZOMBIED_TIME;
                    break;
                default:
                    return;
            }

            waveAutostartCoroutine = StartCoroutine(WaveAutostartCoroutine());
        }
        
        private void StopWaveAutostartCoroutine()
        {
            if (!ReferenceEquals(waveAutostartCoroutine, null))
            {
                StopCoroutine(waveAutostartCoroutine);
                waveAutostartCoroutine = null;
                waveAutostartTime = -1;
            }
        }

        /// <summary>
        /// Counts down by Unity's frame delta and redraws the view every frame. When the remaining
        /// time reaches zero or less, the wave is started as if the player had pressed start.
        /// </summary>
        private IEnumerator WaveAutostartCoroutine()
        {
            while (waveAutostartTime > 0)
            {
                // Turning autostart off during the countdown stops it and resets the time to -1.
                if (DataManager.PlayerData.GetAutostartOption(currentDifficulty) == false)
                {
                    StopWaveAutostartCoroutine();
                    view.UpdateView();
                    yield return null;
                }
                else
                {
                    waveAutostartTime -= Time.deltaTime;
                    view.UpdateView();
                    yield return null;
                }
            }
            UserStartedWave();
        }

        /// <summary>
        /// Picks the highest star tier whose threshold the remaining health meets. At 82 health,
        /// the 65 and 80 thresholds pass and 95 does not, giving CompletedStar2.
        /// </summary>
        private void SetupCampaignLevelStatus()
        {
            CampaignLevelStatusType resultStatus = CampaignLevelStatusType.CompletedStar0;
            if (Health >= CAMPAIGN_ONE_STAR_MIN_HEALTH_PERCENT)
            {
                resultStatus = CampaignLevelStatusType.CompletedStar1;
            }
            if (Health >= CAMPAIGN_TWO_STARS_MIN_HEALTH_PERCENT)
            {
                resultStatus = CampaignLevelStatusType.CompletedStar2;
            }
            if (Health >= CAMPAIGN_THREE_STARS_MIN_HEALTH_PERCENT)
            {
                resultStatus = CampaignLevelStatusType.CompletedStar3;
            }

            LevelGameplayData.currentLevelStatus = resultStatus;
            
            int currentLevelNumber = DataManager.PlayerSessionData.currentLevel;

            // The saved status is replaced and saved only when the new result compares higher, so
            // replaying with a worse score never lowers a stored rating.
            if (DataManager.PlayerData.GetCampaignLevelStatus(currentLevelNumber) < resultStatus)
            {
                DataManager.PlayerData.SetCampaignLevelStatus(currentLevelNumber, resultStatus);
                DataManager.SavePlayerData();
            }
        }

        /// <summary>
        /// Pauses the game and opens the result popup. A win shows Victory; a loss shows Lose in
        /// survival and LoseCampaign otherwise. After a win, the home action checks for campaign
        /// completion first.
        /// </summary>
        private void ShowGameOverPopup(bool winLevel)
        {
            Pause(true);
            var navigationItem = NavigationManager.Navigate(GameOverViewController.ResourcePath, NavigationType.Modal);
            var gameOverViewController = navigationItem.gameObject.GetComponent<GameOverViewController>();
            gameOverViewController.SetControllerData(
                navigationItem,
                  winLevel ? 
                    GameOverViewController.GameOverViewType.CampaignPassLevel :
                    GameMode == GameModeType.Survival ? 
                        GameOverViewController.GameOverViewType.SurvivalGamveOver :
                        GameOverViewController.GameOverViewType.CampaignGameOver,
                (int)LevelGameplayData.earnedLevelExperience,
                LevelGameplayData.totalKilledZombies,
                currentWave,
                MaxWave,
                LevelGameplayData.levelGameTime,
                LevelGameplayData.currentLevelStatus,
                ContinueLevelAction,
                RestartLevelAction,
                winLevel ? GoHomeWithCampaignCheckingAction : BackToMainMenuAction,
                () => CheckAchievements(true),
                NextLevelAction);
        }

        /// <summary>
        /// The close callback restarts the level music and unpauses.
        /// </summary>
        private void ShowPauseMenuPopup()
        {
            Pause(true);
            var navigationItem = NavigationManager.Navigate(PauseMenuViewController.ResourcePath, NavigationType.Modal);
            var pauseMenuViewController = navigationItem.gameObject.GetComponent<PauseMenuViewController>();
            pauseMenuViewController.SetControllerData(
                navigationItem,
                RestartLevelAction,
                BackToMainMenuAction,
                StartTutorialAction,
                () =>
                {
                    PlayLevelMusic();
                    Pause(false);
                });
        }

        /// <summary>
        /// Gold taken from the backpack goes through the Gold setter and counts as earned coins;
        /// the health option runs the health-pack command. The game unpauses only when the popup is
        /// closed.
        /// </summary>
        private void ShowPlayerBackpackPopup()
        {
            Pause(true);
            SoundManager.PlayUISound(GameSoundEffects.openBackpack, true);
            var navigationItem = NavigationManager.Navigate(PlayerBackpackViewController.ResourcePath, NavigationType.Modal);
            var playerBackpackViewController = navigationItem.gameObject.GetComponent<PlayerBackpackViewController>();
            playerBackpackViewController.SetControllerData(
                navigationItem,
                (int goldInBackpack) =>
                {
                    Gold += goldInBackpack;
                },
                () =>
                {
                    StartHelathPackEffect();
                },
                () =>
                {
                    view.UpdateView();
                    Pause(false);
                },
                currentWave
            );
        }

        /// <summary>
        /// The shown flag is saved only when the popup is dismissed.
        /// </summary>
        private void ShowGraveTapInfoPopup()
        {
            Pause(true);
            var navigationItem = NavigationManager.Navigate(GraveTapInfoViewController.ResourcePath, NavigationType.Modal);
            var graveTapInfoViewController = navigationItem.gameObject.GetComponent<GraveTapInfoViewController>();
            graveTapInfoViewController.SetControllerData(navigationItem, () =>
            {
                DataManager.PlayerData.graveTapInfoWasShown = true;
                DataManager.SavePlayerData();
                Pause(false);
            });
        }

        private void ShowCampaignCompletePopup()
        {
            Pause(true);
            var navigationItem = NavigationManager.Navigate(CampaignCompleteViewController.ResourcePath, NavigationType.Modal);
            var campaignCompleteViewController = navigationItem.gameObject.GetComponent<CampaignCompleteViewController>();
            campaignCompleteViewController.SetControllerData(navigationItem,
                BackToMainMenuAction,
                CAMPAIGN_COMPLETED_COINS_BONUS);
        }
        
        /// <summary>
        /// Marks the session as restarted so the level-1 tutorial is skipped, then reloads the
        /// active scene.
        /// </summary>
        private void RestartLevelAction()
        {
            LevelGameplayData.Clear();
            DataManager.PlayerSessionData.levelRestarted = true;
            Pause(false);
            NavigationManager.HideNavigationItem(view.GetNavigationItem());
            NavigationManager.LoadScene(SceneManager.GetActiveScene().name, SceneTransitionType.FadeInOut);
        }
        private void BackToMainMenuAction()
        {
            Pause(false);
            NavigationManager.HideNavigationItem(view.GetNavigationItem());
            NavigationManager.LoadScene(SceneNames.MAIN, SceneTransitionType.FadeInOut);
        }
        /// <summary>
        /// On the last campaign level, while the bonus is unclaimed, the campaign-complete popup is
        /// shown instead of leaving; its own menu action leads home.
        /// </summary>
        private void GoHomeWithCampaignCheckingAction()
        {
            if (CheckCampaignModeFinishing())
            {
                return;
            }
            BackToMainMenuAction();
        }
        /// <summary>
        /// Continues after a loss: play restarts from the current wave with full health, while
        /// towers and gold are kept.
        /// </summary>
        private void ContinueLevelAction()
        {
            StartGameFromCurrentWave();
            Pause(false);
            view.UpdateView();
        }
        /// <summary>
        /// An empty scene name for the next level makes this do nothing. Otherwise the session
        /// moves to the next level number and loads the level info scene rather than the level
        /// itself.
        /// </summary>
        private void NextLevelAction()
        {
            if (CheckCampaignModeFinishing())
            {
                return;
            }
            
            int nextLevelNumber = DataManager.PlayerSessionData.currentLevel + 1;

            var levelSceneName = SceneNames.GetLevelSceneNameForCampaign(nextLevelNumber);
            
            if (!string.IsNullOrEmpty(levelSceneName))
            {
                LevelGameplayData.Clear();
                Pause(false);
                NavigationManager.HideNavigationItem(view.GetNavigationItem());
                
                DataManager.PlayerSessionData.currentLevel = nextLevelNumber;
                AnalyticsManager.LogScreen("CampaignLevelInfo");
                NavigationManager.LoadScene(SceneNames.CAMPAIGN_LEVEL_INFO, SceneTransitionType.FadeInOut);
            }
        }

        /// <summary>
        /// Grants the completion bonus and shows the popup only in campaign mode, on the scene
        /// returned as the last campaign level, and while the saved bonus flag is unset. A true
        /// result tells the caller to stay put.
        /// </summary>
        private bool CheckCampaignModeFinishing()
        {
            var currentLevel = DataManager.PlayerSessionData.currentLevel;
            var currentLevelSceneName = SceneNames.GetLevelSceneNameForCampaign(currentLevel);
            if (GameMode == GameModeType.Campaign && currentLevelSceneName == SceneNames.GetLastCampaignLevel() && !DataManager.PlayerData.campaignCompletedBonusReceived)
            {
                DataManager.PlayerData.playerBackpack.gold += CAMPAIGN_COMPLETED_COINS_BONUS;
                DataManager.PlayerData.campaignCompletedBonusReceived = true;
                DataManager.SavePlayerData();
                AchievementsManager.CompleteCampaignMode();
                ShowCampaignCompletePopup();
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Unpauses while the tutorial closes and then reopens the pause menu, which pauses again
        /// and adds one more to the pause counter.
        /// </summary>
        private void StartTutorialAction()
        {
            view.ShowPauseMenuTutorial(() =>
            {
                Pause(false);
                ShowPauseMenuPopup();
            });
        }

        private void EnemySpawned(Enemy enemy)
        {
            activeEnemies.Add(enemy);
        }
        /// <summary>
        /// Kill counters are raised before RemoveEnemy, because RemoveEnemy can complete the wave
        /// and UpdatePlayerLevelData reads and resets the per-wave kill count.
        /// </summary>
        private void EnemyDied(Enemy enemy)
        {
            Gold += enemy.GetDeathReward();

            LevelGameplayData.totalKilledZombies++;
            LevelGameplayData.totalKilledZombiesInCurrentWave++;
            
            RemoveEnemy(enemy);
            view.UpdateView();
        }
        /// <summary>
        /// Damage is applied before removal, so an escape below zero health triggers the loss even
        /// if it was the wave's last enemy. The hurt flag is set afterwards.
        /// </summary>
        private void EnemyTargetReached(Enemy enemy)
        {
            SoundManager.PlayUISound(GameSoundEffects.loseHealthAudio, true);
            Health -= enemy.GetDamageWhenEscaped();
            RemoveEnemy(enemy);
            LevelGameplayData.playerWasHurt = true;
            view.UpdateView();
        }

        private void GraveRewardReached(int graveReward)
        {
            SoundManager.PlayUISound(GameSoundEffects.coinTapRewardAudio, true);
            Gold += graveReward;
            view.UpdateView();
        }

        /// <summary>
        /// Called when the spawner has finished a wave. It covers the case where every enemy was
        /// killed before spawning ended, when RemoveEnemy could not complete the wave itself.
        /// </summary>
        private void WaveSpawnCompletedCallback()
        {
            waveStatus = WaveStatusType.ZombiesAreAlive;

            if (!activeEnemies.Any())
            {
                WaveCompleted();
            }
        }
        
        /// <summary>
        /// Only towers enter placement mode, which shows the grid and tower ranges; other items
        /// show nothing while being placed.
        /// </summary>
        public void UserStartedPlacingItemToScene(int itemIndex)
        {
            if (shopItems[itemIndex].itemType == ShopItemType.Tower)
            {
                SoundManager.PlayUISound(GameSoundEffects.startPlacingTowerAudio, true);
                TowerPlacingMode(true);
            }
        }
        /// <summary>
        /// The tower's total price is set to previousPrice because UserPurchasedItem has already
        /// raised price for the next copy. The tower gets selection, range and wave-ready callbacks
        /// and the shared modifiers, and is recorded as built. Every placed item returns to
        /// purchasable.
        /// </summary>
        public void UserPlacedItemToScene(int itemIndex, GameObject itemGameObject)
        {
            ShopItem item = shopItems[itemIndex];
            if (item.itemType == ShopItemType.Tower)
            {
                var tower = itemGameObject.GetComponent<DefensiveTower>();
                tower.TotalTowerPrice = item.previousPrice;
                tower.GetComponent<DefensiveTowerHandlers>().SetTowerHandlers(
                    towerSelectedAction: SelectTower,
                    towerPlacingModeAction: TowerPlacingMode,
                    canMoveFunc: IsNextWaveReady
                );
                towers.Add(tower);
                tower.SetTowerPowerModificator(towerModifiers);
                LevelGameplayData.AddBuiltTower(tower.upgradableTower.towerType);
                TowerPlacingMode(false);
            }

            item.status = ShopItemStatusType.СanBePurchased;
            view.UpdateView();
        }
        /// <summary>
        /// Only towers leave placement mode here.
        /// </summary>
        public void UserCanceledPlacingItemToScene(int itemIndex)
        {
            if (shopItems[itemIndex].itemType == ShopItemType.Tower)
            {
                SoundManager.PlayUISound(GameSoundEffects.removeTowerAudio, true);
                TowerPlacingMode(false);
            }
        }

        /// <summary>
        /// Plays the filling sound, runs the health-pack command and counts the use for
        /// achievements.
        /// </summary>
        private void StartHelathPackEffect()
        {
            SoundManager.PlayUISound(GameSoundEffects.healthFilling, true);
            availableCommands[CommandIdsType.HealthpackCommand].Execute();
            LevelGameplayData.numberOfUsingHealthPack++;
        }

        /// <summary>
        /// Passed to the health-pack command as its callback for changing health, so that change
        /// goes through the Health setter's clamp, sounds and loss check.
        /// </summary>
        private void AddHealth(float amount)
        {
            Health += amount;
            view.UpdateView();
        }
        
        /// <summary>
        /// Builds each command once per level. The commands receive this controller's enemy list,
        /// spawner, tower modifiers and wave-ready check.
        /// </summary>
        private void InitializeCommands()
        {
            availableCommands = new Dictionary<CommandIdsType, BaseCommand>();
            availableCommands.Add(CommandIdsType.HealthpackCommand, new HealthpackCommand(
                this, DataManager.GetHealthPackEffect(), AddHealth));
            availableCommands.Add(CommandIdsType.SchoolBellCommand, new SchoolBellCommand(
                CommandIdsType.SchoolBellCommand, activeEnemies, enemySpawn, IsNextWaveReady));
            availableCommands.Add(CommandIdsType.TowerPower1Command, new TowerPowerCommand(
                CommandIdsType.TowerPower1Command, towerModifiers, GameSoundEffects.towerPower1));
            availableCommands.Add(CommandIdsType.TowerPower2Command, new TowerPowerCommand(
                CommandIdsType.TowerPower2Command, towerModifiers, GameSoundEffects.towerPower2));
            availableCommands.Add(CommandIdsType.TowerPower3Command, new TowerPowerCommand(
                CommandIdsType.TowerPower3Command, towerModifiers, GameSoundEffects.towerPower3));
            availableCommands.Add(CommandIdsType.MusicDefenseItemCommand, new MusicDefenseItemCommand(
                CommandIdsType.MusicDefenseItemCommand, activeEnemies, enemySpawn, towerModifiers, IsNextWaveReady));
        }
        
        public void UserResetCamera()
        {
            lorretecCameraController.MoveToInitialPosition();
            if (SelectedTower != null)
            {
                SelectTower(null);
            }
        }
        public void UserChangedGridVisibility(bool isVisible)
        {
            GridVisible = isVisible;
            view.UpdateView();
        }
        
        /// <summary>
        /// Ignored unless the wave is Ready, so repeated taps or a finishing autostart cannot start
        /// two waves. The status moves to SpawningInProgress before spawning, and the spawner
        /// reports back through WaveSpawnCompletedCallback.
        /// </summary>
        public void UserStartedWave()
        {
            if (waveStatus != WaveStatusType.Ready)
            {
                return;
            }
            StopWaveAutostartCoroutine();
            
            waveStatus = WaveStatusType.SpawningInProgress;

            WaveDescription newWaveDescription = waveGenerator.GenerateWaveDescription(currentWave);
            LevelGameplayData.totalZombiesInWave = newWaveDescription.GetZombiesCount();
            enemySpawn.SpawnWave(newWaveDescription, WaveSpawnCompletedCallback);
            view.UpdateView();
        }
        /// <summary>
        /// Tapping the same tower's info again closes the panel; tapping a different tower switches
        /// to it and deselects any placed tower.
        /// </summary>
        public void UserOpenTowerInfo(int itemIndex)
        {
            ShopItem shopItem = shopItems[itemIndex];
            if (shopItem.itemType == ShopItemType.Tower)
            {
                TowerDescriptor tower = (TowerDescriptor)shopItem.itemScriptableObject;
                if (TowerDescriptorForInfoPanel == tower)
                {
                    UserCloseTowerInfo();
                }
                else
                {
                    TowerDescriptorForInfoPanel = tower;
                }
                view.UpdateView();
            }
        }
        public void UserCloseTowerInfo()
        {
            towerDescriptorForInfoPanel = null;
            view.UpdateView();
        }
        /// <summary>
        /// First step of a two-step purchase: with enough gold, the item becomes the only one
        /// awaiting confirmation. No gold is taken here.
        /// </summary>
        public void UserTryPurchaseItem(int itemIndex)
        {
            ShopItem shopItem = shopItems[itemIndex];
            if (Gold >= shopItem.price)
            {                
                SoundManager.PlayUISound(GameSoundEffects.towerFilmClick, true);
                ResetShopItemsConfirmation();
                shopItem.status = ShopItemStatusType.ConfirmPurchasing;
                view.UpdateView();
            }
            else
            {
                SoundManager.PlayUISound(GameSoundEffects.notEnoughMoneyAudio, true);
            }
        }
        public void UserCancelPurchaseItem(int itemIndex)
        {
            ShopItem shopItem = shopItems[itemIndex];
            if (shopItem.status == ShopItemStatusType.ConfirmPurchasing)
            {
                shopItem.status = ShopItemStatusType.СanBePurchased;
                view.UpdateView();   
            }
        }
        /// <summary>
        /// Gold is checked again because it may have changed since confirmation. The paid price is
        /// kept in previousPrice, then the price is raised, rounded and clamped: 200 for a tower
        /// becomes 230, capped at 9999 for towers and 999 for items.
        /// </summary>
        public void UserPurchasedItem(int itemIndex)
        {
            ShopItem shopItem = shopItems[itemIndex];
            if (Gold >= shopItem.price)
            {
                Gold -= shopItem.price;
                shopItem.previousPrice = shopItem.price;
                var raisingPriceCoefficient = shopItem.itemType == ShopItemType.Tower
                    ? RAISING_TOWER_PRICE
                    : RAISING_ITEM_PRICE;
                shopItem.price = Mathf.Clamp(
                    Mathf.RoundToInt(shopItem.price * raisingPriceCoefficient),
                    0,
                    shopItem.itemType == ShopItemType.Tower ? TowerDescriptor.MAX_PRICE : DefenseItemDescriptor.MAX_PRICE);
                // A free level-1 item stays at 0 after multiplying, so its stored real price is
                // restored; a free item that originally cost 50 costs 50 from then on.
                if (shopItem.price == 0 && startingPricesForFreeItems.ContainsKey(shopItem))
                {
                    shopItem.price = startingPricesForFreeItems[shopItem];
                }
                shopItem.status = ShopItemStatusType.Purchased;
                view.UpdateView();
            }
        }
        /// <summary>
        /// The backpack opens its popup. A usable item runs its command only if the command allows
        /// it right now; otherwise the item stays purchased for a later use.
        /// </summary>
        public void UserUsedItem(int itemIndex)
        {
            ShopItem shopItem = shopItems[itemIndex];
            if (shopItem.itemType == ShopItemType.PlayerBackpack)
            {
                ShowPlayerBackpackPopup();
            }
            if (shopItem.itemType == ShopItemType.ItemUsable)
            {
                DefenseItemDescriptor itemDescriptor = (DefenseItemDescriptor)shopItem.itemScriptableObject;
                BaseCommand command = availableCommands[itemDescriptor.commandIdsType];
                if (command.CanExecute())
                {
                    command.Execute();
                    shopItem.status = ShopItemStatusType.СanBePurchased;
                    view.UpdateView();    
                }
            }
            view.UpdateView();
        }
        /// <summary>
        /// Two taps: the first selects a reward type, and tapping the same type again shows a
        /// rewarded ad. The reward is redeemed only if the ad reports success. Requires a current
        /// care package.
        /// </summary>
        public void UserUsedCarePackage(CarePackageRewardType rewardType)
        {
            if (CurrentCarePackage.selectedShopItem == rewardType)
            {
                ResetShopItemsConfirmation();
                AdManager.ShowRewardedAd(success =>
                {
                    if (success)
                    {
                        AnalyticsManager.LogAdStatus("UserUsedCarePackage_ShowRewardedAd", "Success");
                        RedeemCarePackage(rewardType);
                    }
                    else
                    {
                        AnalyticsManager.LogAdStatus("UserUsedCarePackage_ShowRewardedAd", "Failed");
                    }
                });
            }
            else
            {
                ResetShopItemsConfirmation();
                CurrentCarePackage.selectedShopItem = rewardType;
            }
            view.UpdateView();
        }
        public void UserCanceledCarePackage(CarePackageRewardType rewardType)
        {
            CurrentCarePackage.selectedShopItem = CarePackageRewardType.None;
            view.UpdateView();
        }
        public void UserPausedGame()
        {
            ShowPauseMenuPopup();
            view.UpdateView();
        }
        public void UserChangedGameSpeedToNormal()
        {
            TimeManager.SetTimeStatus(GameTimeType.Normal);
            view.UpdateView();
        }
        public void UserChangedGameSpeedToSpeedUp()
        {
            TimeManager.SetTimeStatus(GameTimeType.SpeedUp2);
            view.UpdateView();
        }
        /// <summary>
        /// Requires a selected tower. The upgrade price is added to the tower's total so its sell
        /// price can reflect what was spent on it.
        /// </summary>
        public void UserUpgradedTower(TowerUpgradeType upgradeType)
        {
            var nextUpgrade = SelectedTower.upgradableTower.GetNextUpgrade(upgradeType);
            if (Gold >= nextUpgrade.upgradePrice)
            {
                SoundManager.PlayUISound(GameSoundEffects.upgradeTowerAudio, true);
                Gold -= nextUpgrade.upgradePrice;
                SelectedTower.TotalTowerPrice += nextUpgrade.upgradePrice;
                SelectedTower.upgradableTower.UpgradeTower(upgradeType);
            }
            else
            {
                SoundManager.PlayUISound(GameSoundEffects.notEnoughMoneyAudio, true);
            }
            view.UpdateView();
        }
        /// <summary>
        /// The tower is removed from the list and its occupied grid cells are freed before it is
        /// destroyed and deselected, so the cells can take a new tower.
        /// </summary>
        public void UserSoldTower()
        {
            if (SelectedTower != null)
            {
                SoundManager.PlayUISound(GameSoundEffects.sellTowerAudio, true);
                Gold += SelectedTower.GetSellPrice();
                towers.Remove(SelectedTower);
                SelectedTower.GetComponent<MovableTower>().ClearOccupiedPlaces();
                Destroy(SelectedTower.gameObject);
                SelectTower(null);
            }
            view.UpdateView();
        }
        public void UserChangedTowerOrder(TargetOrder newTargetOrder)
        {
            if (SelectedTower != null)
            {
                SelectedTower.Order = newTargetOrder;
                view.UpdateView();
            }
        }
        
        /// <summary>
        /// Runs the music command directly, without the CanExecute check used for shop items.
        /// </summary>
        public void UserUsedMusicDefenseItem()
        {
            Debug.Log("UserUsedMusicDefenseItem");
            musicDefenseItem = false;
            availableCommands[CommandIdsType.MusicDefenseItemCommand].Execute();
            view.UpdateView();
        }
    }
}
