/*
 * Campaign wave generator in which each wave number selects a hand-authored
 * CampaignWaveDescriptor. That descriptor's enemy entries and counts, along with every path in
 * levelPathsHolder, are handed to the base class's random squad builder. Initialize sets a
 * multiplier that scales each enemy's escape damage.
 */
using System.Collections.Generic;
using LORRETEC.Game.Model;
using UnityEngine;

namespace LORRETEC.Game.LevelControl
{
    public class CampaignWaveDescriptionGenerator : BaseWaveDescriptionGenerator, IWaveDescriptionGenerator
    {
        // Setting
        [Header("Waves")]
        public CampaignWaveDescriptor[] waves;

        //Internal var
        private float damageWhenEscapeMultiplier = 1f;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so these values
        /// are the starting defaults.
        /// </summary>
        private void Reset()
        {
            minSpawnDelayBetweenGroups = 1f;
            maxSpawnDelayBetweenGroups = 3f;
            minMixableEnemyInGroup = 2;
            maxMixableEnemyInGroup = 150;
            averageDistanceBetweenEnemiesInGroup = 0.5f;

            waves = new[] { new CampaignWaveDescriptor() };
        }

        public void Initialize(float damageWhenEscapeMultiplier)
        {
            this.damageWhenEscapeMultiplier = damageWhenEscapeMultiplier;
        }

        /// <summary>
        /// waveNumber is 1-based; valid values run from 1 to GetMaxWave().
        /// </summary>
        public WaveDescription GenerateWaveDescription(int waveNumber)
        {
            WaveDescription wave = new WaveDescription
            {
                waveNumber = waveNumber,
                averageDistanceBetweenEnemiesInGroup = averageDistanceBetweenEnemiesInGroup
            };

            wave.pathQueues = CreateWavePathQueueDescriptions(GetAvailableEnemies(waveNumber), GetAvailablePaths(waveNumber));

            return wave;
        }

        public int GetMaxWave()
        {
            return waves.Length;
        }

        private List<AvailablePath> GetAvailablePaths(int waveNumber)
        {
            LevelPathDescriptor[] paths = levelPathsHolder.paths;

            List<AvailablePath> availablePaths = new List<AvailablePath>(paths.Length);
            for (int i = 0; i < paths.Length; i++)
            {
                // Path i gets the single flag bit 2^i (path 0 → 1, path 1 → 2, path 2 → 4), so bit
                // i of an enemy's allowedPaths admits the i-th path of levelPathsHolder.
                availablePaths.Add(new AvailablePath
                {
                    path = paths[i].path,
                    pathType = (AllowedPathType)(int)Mathf.Pow(2, i),
                    maxPathOffset = paths[i].maxPathOffset
                });
            }

            return availablePaths;
        }

        private List<AvailableEnemy> GetAvailableEnemies(int waveNumber)
        {
            // Wave 1 reads waves[0].
            int waveIndex = waveNumber - 1;
            List<AvailableEnemy> availableEnemies = new List<AvailableEnemy>(waves[waveIndex].enemies.Length);
            for (int i = 0; i < waves[waveIndex].enemies.Length; i++)
            {
                EnemyDescriptor enemyDescriptor = waves[waveIndex].enemies[i].ToEnemyDescriptor(waveNumber);
                // The multiplier stays 1 unless Initialize was called first.
                enemyDescriptor.damageWhenEscape *= damageWhenEscapeMultiplier;
                availableEnemies.Add(new AvailableEnemy
                {
                    enemyDescriptor = enemyDescriptor,
                    count = waves[waveIndex].enemies[i].count
                });
            }

            return availableEnemies;
        }
    }
}
