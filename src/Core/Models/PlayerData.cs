/*
 * Persistent player profile: experience, per-level best rounds and campaign status, tower shot and
 * per-difficulty kill totals, settings, bonus flags, notification state and gameplay events.
 * PlayerData holds the raw fields and small dictionary helpers. PlayerDataExtensions derives the
 * player level from experience and maps a GameDifficultyType to the matching kill counter or
 * autostart flag. The constructor sets only the collections and a few defaults, so a profile built
 * with plain new has zero volumes and notifications off. CreateDefaultPlayerData also sets those.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Model;

namespace LORRETEC.Core.Models
{
    [System.Serializable()]
    public class PlayerData
    {
        public const string PLAYER_DATA_KEY = "Player_Data_Key_v1";
        /// <summary>
        /// Per-level experience step. Level thresholds fall at 0, 40, 100 and 180 experience for
        /// levels 1, 2, 3 and 4.
        /// </summary>
        public const int EXPERIENCE_NEXT_LEVEL_MULTIPLIER = 20;
        
        /// <summary>
        /// The player backpack
        /// </summary>
        public PlayerBackpack playerBackpack;
        /// <summary>
        /// How many xp to get next level = (currentLevel + 1) * EXPERIENCE_NEXT_LEVEL_MULTIPLIER
        /// </summary>
        public float currentExperience;
        /// <summary>
        /// Best round reached per level number, raised only through SetMaxRound.
        /// </summary>
        public Dictionary<int, int> maxRoundForLevels;
        /// <summary>
        /// Campaign status per level number; a level with no entry reads as NotCompleted.
        /// </summary>
        public Dictionary<int, CampaignLevelStatusType> campaignLevelsProgress;
        public Dictionary<TowerType, int> totalTowerShots;

        /// <summary>
        /// Kill totals split by difficulty; the extension methods pick one by GameDifficultyType.
        /// </summary>
        public int totalKilledZombiesEasy;
        public int totalKilledZombiesNormal;
        public int totalKilledZombiesHard;
        public int totalKilledZombiesZombied;

        public float totalGameTime;
        public int playedDaysInARow;
        public DateTime lastPlayedDay;
        public float musicVolume;
        public float soundVolume;
        public bool notifications;
        public bool usePersonalData;
        public bool gdprCompliancePopupWasShown;

        public bool autostartForEasy;
        public bool autostartForNormal;
        public bool autostartForHard;
        public bool autostartForZombied;

        public bool rateUsBonusReceived;
        public bool facebookFollowingBonusReceived;
        public bool instagramFollowingBonusReceived;
        public bool twitterFollowingBonusReceived;
        public bool dailyRewardBonusReceived;
        public bool graveTapInfoWasShown;
        public string notificationRegistrationToken;
        public string lastNotificationInfo;
        public DateTime lastNotificationDateTime;
        public bool campaignCompletedBonusReceived;

        public GameplayEventsHolder gameplayEvents;

        /// <summary>
        /// Builds empty collections, a fresh backpack and a gameplayEvents holder. Volumes,
        /// notifications and most flags keep their type defaults here.
        /// </summary>
        public PlayerData()
        {
            maxRoundForLevels = new Dictionary<int, int>();
            campaignLevelsProgress = new Dictionary<int, CampaignLevelStatusType>();
            totalTowerShots = new Dictionary<TowerType, int>();
            playerBackpack = new PlayerBackpack();
            autostartForEasy = false;
            autostartForNormal = false;
            autostartForHard = true;
            autostartForZombied = true;
            usePersonalData = true;
            gdprCompliancePopupWasShown = false;
            // Puts the last notification time a year back for a new profile.
            lastNotificationDateTime = System.DateTime.UtcNow.AddYears(-1);
            gameplayEvents = new GameplayEventsHolder();
        }

        /// <summary>
        /// Adds a zero entry for a new tower type, then increments, the same pattern as
        /// LevelGameplayData.AddBuiltTower.
        /// </summary>
        public void AddTowerShot(TowerType towerType)
        {
            if (totalTowerShots.ContainsKey(towerType) == false)
                totalTowerShots.Add(towerType, 0);

            totalTowerShots[towerType]++;
        }

        /// <summary>
        /// Keeps only the highest round: calling with 7 then 5 leaves 7, and a first call stores
        /// whatever value is passed.
        /// </summary>
        public void SetMaxRound(int level, int maxRoundCount)
        {
            if (maxRoundForLevels.ContainsKey(level) == false)
            {
                maxRoundForLevels.Add(level, maxRoundCount);
            }
            else if (maxRoundForLevels[level] < maxRoundCount)
            {
                maxRoundForLevels[level] = maxRoundCount;
            }
        }
        
        /// <summary>
        /// Levels never recorded report round 0.
        /// </summary>
        public int GetMaxRound(int level)
        {
            if (maxRoundForLevels.ContainsKey(level))
            {
                return maxRoundForLevels[level];
            }

            return 0;
        }

        public CampaignLevelStatusType GetCampaignLevelStatus(int level)
        {
            if (campaignLevelsProgress.ContainsKey(level))
            {
                return campaignLevelsProgress[level];
            }

            return CampaignLevelStatusType.NotCompleted;
        }

        /// <summary>
        /// Overwrites unconditionally, so unlike SetMaxRound a status can go down as well as up.
        /// </summary>
        public void SetCampaignLevelStatus(int level, CampaignLevelStatusType status)
        {
            if (campaignLevelsProgress.ContainsKey(level))
            {
                campaignLevelsProgress[level] = status;
            }
            else
            {
                campaignLevelsProgress.Add(level, status);
            }
        }

        /// <summary>
        /// Resets progress and several settings. musicVolume, soundVolume, notifications, the
        /// social and daily reward bonus flags, campaignCompletedBonusReceived, and the
        /// notification token, info and time keep their values.
        /// </summary>
        public void Clear()
        {
            currentExperience = 0;
            totalKilledZombiesEasy = 0;
            totalKilledZombiesNormal = 0;
            totalKilledZombiesHard = 0;
            totalKilledZombiesZombied = 0;
            totalGameTime = 0;
            playedDaysInARow = 0;
            rateUsBonusReceived = false;
            lastPlayedDay = System.DateTime.UtcNow;
            maxRoundForLevels.Clear();
            campaignLevelsProgress.Clear();
            totalTowerShots.Clear();
            // The backpack is replaced with a new instance rather than cleared, so a reference
            // held to the old one still sees the old gold and packs.
            playerBackpack = new PlayerBackpack();
            graveTapInfoWasShown = false;
            autostartForEasy = false;
            autostartForNormal = false;
            autostartForHard = true;
            autostartForZombied = true;
            usePersonalData = true;
            gdprCompliancePopupWasShown = false;
            // gameplayEvents is emptied through its own Clear rather than replaced.
            gameplayEvents.Clear();
        }

        /// <summary>
        /// Runs the constructor first; the initializer then sets the volumes to 0.5 and 0.8 and
        /// turns notifications on, which the constructor leaves at 0, 0 and false.
        /// </summary>
        public static PlayerData CreateDefaultPlayerData()
        {
            return new PlayerData()
            {
                currentExperience = 0,
                totalKilledZombiesEasy = 0,
                totalKilledZombiesNormal = 0,
                totalKilledZombiesHard = 0,
                totalKilledZombiesZombied = 0,
                totalGameTime = 0,
                musicVolume = 0.5f,
                soundVolume = 0.8f,
                notifications = true,
                playedDaysInARow = 0,
                rateUsBonusReceived = false,
                facebookFollowingBonusReceived = false,
                instagramFollowingBonusReceived = false,
                twitterFollowingBonusReceived = false,
                lastPlayedDay = System.DateTime.UtcNow,
                graveTapInfoWasShown = false,
                autostartForEasy = false,
                autostartForNormal = false,
                autostartForHard = true,
                autostartForZombied = true,
                usePersonalData = true,
                gdprCompliancePopupWasShown = false
            };
        }
    }

    /// <summary>
    /// Derived values and difficulty-keyed accessors for PlayerData.
    /// </summary>
    public static class PlayerDataExtensions
    {
        /// <summary>
        /// Walks the thresholds until the next one exceeds the experience. With 50 experience the
        /// walk passes 0 and 40 but not 100, giving level 2; negative experience gives level 0.
        /// </summary>
        public static int GetLevel(this PlayerData playerData)
        {
            int currentLevel = 0;
            int xpForNext = 0;
            while (playerData.currentExperience >= xpForNext)
            {
                currentLevel++;
                xpForNext += (currentLevel + 1) * PlayerData.EXPERIENCE_NEXT_LEVEL_MULTIPLIER;
            }
            return currentLevel;
        }


        /// <summary>
        /// Same walk as GetLevel, but it also keeps the threshold of the current level for the
        /// progress figures.
        /// </summary>
        public static LevelInfo GetLevelInfo(this PlayerData playerData)
        {
            int currentLevel = 0;
            int xpForNext = 0;
            int newXpForNext = 0;
            while (playerData.currentExperience >= newXpForNext)
            {
                xpForNext = newXpForNext;
                currentLevel++;
                newXpForNext += (currentLevel + 1) * PlayerData.EXPERIENCE_NEXT_LEVEL_MULTIPLIER;
            }

            // At 50 experience the thresholds 40 and 100 give a span of 60 with 10 gained. The
            // result is a percent of about 0.17, nextLevelNeededExperience 60 and
            // nextLevelCurrentExperience 10.
            float nextLevelDifference = newXpForNext - xpForNext;
            float nextLevelCurrentDifference = playerData.currentExperience - xpForNext;
            float percentNextLevel = nextLevelCurrentDifference / nextLevelDifference;


            return new LevelInfo()
            {
                currentLevel = currentLevel,
                percentNextLevel = percentNextLevel,
                nextLevelNeededExperience = Mathf.CeilToInt(nextLevelDifference),
                nextLevelCurrentExperience = (int)nextLevelCurrentDifference
            };
        }

        /// <summary>
        /// Result of GetLevelInfo; its experience figures count from the start of the current
        /// level, not from zero.
        /// </summary>
        public class LevelInfo
        {
            public int currentLevel;
            public float percentNextLevel;
            public int nextLevelNeededExperience;
            public int nextLevelCurrentExperience;
        }

        /// <summary>
        /// Difficulties outside the four cases read the Easy counter.
        /// </summary>
        public static int GetTotalKilledZombies(this PlayerData playerData, GameDifficultyType difficulty)
        {
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return playerData.totalKilledZombiesEasy;
                case GameDifficultyType.Normal:
                    return playerData.totalKilledZombiesNormal;
                case GameDifficultyType.Hard:
                    return playerData.totalKilledZombiesHard;
                case GameDifficultyType.ZombiED:
                    return playerData.totalKilledZombiesZombied;
                default:
                    return playerData.totalKilledZombiesEasy;
            }
        }

        /// <summary>
        /// Unknown difficulties add to the Easy counter, matching the getter.
        /// </summary>
        public static void AddKilledZombies(this PlayerData playerData, GameDifficultyType difficulty, int newZombies)
        {
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    playerData.totalKilledZombiesEasy += newZombies;
                    break;
                case GameDifficultyType.Normal:
                    playerData.totalKilledZombiesNormal += newZombies;
                    break;
                case GameDifficultyType.Hard:
                    playerData.totalKilledZombiesHard += newZombies;
                    break;
                case GameDifficultyType.ZombiED:
                    playerData.totalKilledZombiesZombied += newZombies;
                    break;
                default:
                    playerData.totalKilledZombiesEasy += newZombies;
                    break;
            }
        }

        /// <summary>
        /// Sum across all four difficulties.
        /// </summary>
        public static int GetTotalKilledZombies(this PlayerData playerData)
        {
            return playerData.totalKilledZombiesEasy + playerData.totalKilledZombiesNormal + playerData.totalKilledZombiesHard + playerData.totalKilledZombiesZombied;
        }

        /// <summary>
        /// Truncates toward zero, so 39.9 experience reads as 39.
        /// </summary>
        public static int GetCurrentExperience(this PlayerData playerData)
        {
            return (int)playerData.currentExperience;
        }

        /// <summary>
        /// Unknown difficulties read the Easy flag.
        /// </summary>
        public static bool GetAutostartOption(this PlayerData playerData, GameDifficultyType difficulty)
        {
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return playerData.autostartForEasy;
                case GameDifficultyType.Normal:
                    return playerData.autostartForNormal;
                case GameDifficultyType.Hard:
                    return playerData.autostartForHard;
                case GameDifficultyType.ZombiED:
                    return playerData.autostartForZombied;
                default:
                    return playerData.autostartForEasy;
            }
        }

        /// <summary>
        /// Unlike the getter, an unknown difficulty changes no flag.
        /// </summary>
        public static void SetAutostartOption(this PlayerData playerData, GameDifficultyType difficulty, bool newValue)
        {
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    playerData.autostartForEasy = newValue;
                    break;
                case GameDifficultyType.Normal:
                    playerData.autostartForNormal = newValue;
                    break;
                case GameDifficultyType.Hard:
                    playerData.autostartForHard = newValue;
                    break;
                case GameDifficultyType.ZombiED:
                    playerData.autostartForZombied = newValue;
                    break;
            }
        }
    }
}
