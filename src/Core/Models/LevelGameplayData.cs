/*
 * Counters for one play of a level: wave and kill totals, times, towers built, tomb tap streaks,
 * earnings and gold gravestone counts. Clear returns every field to its starting value and keeps
 * the same builtTowers dictionary instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Core.Models
{
    [System.Serializable()]
    public class LevelGameplayData
    {
        public int totalZombiesInWave;
        public int totalKilledZombies;
        public int totalKilledZombiesInCurrentWave;
        public float levelGameTime;
        public float levelGameTimeInCurrentWave;
        public Dictionary<LORRETEC.Game.Model.TowerType, int> builtTowers;

        public int numberOfPauses;
        public int numberOfUsingHealthPack;
        public int wavesWithoutHealthLosing;
        public bool playerWasHurt;
        public int maxTappedOnTombInARow;
        public int currentTappedOnTombInARow;
        public int earnedCoins;
        public float earnedLevelExperience;
        public int goldenGraveSpawned;
        public int goldenGraveSpawnedInCurrentWave;
        public CampaignLevelStatusType currentLevelStatus;

        public LevelGameplayData()
        {
            builtTowers = new Dictionary<LORRETEC.Game.Model.TowerType, int>();
            currentLevelStatus = CampaignLevelStatusType.NotCompleted;
        }

        /// <summary>
        /// Counts builds per tower type, adding a zero entry the first time a type appears.
        /// </summary>
        public void AddBuiltTower(LORRETEC.Game.Model.TowerType tower)
        {
            if (builtTowers.ContainsKey(tower) == false)
                builtTowers.Add(tower, 0);

            builtTowers[tower]++;
        }

        /// <summary>
        /// Counts the wave as unhurt only while playerWasHurt is false. This method never resets
        /// the flag, so after one hit no later wave counts until Clear runs.
        /// </summary>
        public void NewWave()
        {
            if (playerWasHurt == false)
                wavesWithoutHealthLosing++;
        }

        /// <summary>
        /// Tracks the longest run of tapped tombs: tapped, tapped, tapped, missed, tapped leaves
        /// max 3 and current 1.
        /// </summary>
        public void TombStoneDisappear(bool wasTapped)
        {
            if (wasTapped)
            {
                currentTappedOnTombInARow++;
                maxTappedOnTombInARow = Mathf.Max(currentTappedOnTombInARow, maxTappedOnTombInARow);
            }
            else
            {
                currentTappedOnTombInARow = 0;
            }
        }

        public void Clear()
        {
            totalZombiesInWave = 0;
            totalKilledZombiesInCurrentWave = 0;
            totalKilledZombies = 0;
            levelGameTime = 0;
            levelGameTimeInCurrentWave = 0;
            numberOfPauses = 0;
            numberOfUsingHealthPack = 0;
            wavesWithoutHealthLosing = 0;
            playerWasHurt = false;
            currentTappedOnTombInARow = 0;
            maxTappedOnTombInARow = 0;
            earnedCoins = 0;
            earnedLevelExperience = 0;
            builtTowers.Clear();
            goldenGraveSpawned = 0;
            goldenGraveSpawnedInCurrentWave = 0;
            // Status returns to NotCompleted, the same value the constructor sets.
            currentLevelStatus = CampaignLevelStatusType.NotCompleted;
        }
        
    }
}
