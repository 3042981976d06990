/*
 * Inspector-authored stats, rewards, allowed paths and group sizes for one enemy type in one
 * campaign wave. ToEnemyDescriptor converts them into an EnemyDescriptor.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [Serializable]
    public class CampaignEnemyDescriptor
    {
        public Enemy enemyPrefab;
        public float scaleFactor = 1.0f;
        [Header("Main attributes")]
        public float health = 100f;
        [Tooltip("Regeneration speed percent per sec")]
        public float regenerationSpeedPercent;
        public float movementSpeed = 1.0f;
        public float damageWhenEscape = 3.0f;
        public int deathReward = 10;
        public int graveStoneTapReward = 5;
        public bool gravestoneRewardCanBeOverridden = true;
        public bool isMixableWithOtherEnemyTypes = true;
        [EnumFlag]
        public AllowedPathType paths = AllowedPathType.A;

        [Header("Wave")]
        public int count;
        public int minEnemyInGroup;
        public int maxEnemyInGroup;

        /// <summary>
        /// Pins the result to a single wave by setting both minWaveNumber and maxWaveNumber to
        /// waveNumber. It fixes the wave total by setting minEnemyInWave and maxEnemyInWave both to
        /// count, so no range is left to pick from. All three per-wave growth rates are zeroed, so
        /// campaign enemies keep the authored health, speed and damage rather than the 0.025
        /// defaults EnemyDescriptor carries. Example: count 12 in wave 3 yields min and max wave 3
        /// and exactly 12 enemies.
        /// </summary>
        public EnemyDescriptor ToEnemyDescriptor(int waveNumber)
        {
            return new EnemyDescriptor
            {
                enemyPrefab = this.enemyPrefab,
                scaleFactor = this.scaleFactor,
                health = this.health,
                regenerationSpeedPercent = this.regenerationSpeedPercent,
                movementSpeed = this.movementSpeed,
                damageWhenEscape = this.damageWhenEscape,
                deathReward = this.deathReward,
                graveStoneTapReward = this.graveStoneTapReward,
                gravestoneRewardCanBeOverridden = this.gravestoneRewardCanBeOverridden,
                isMixableWithOtherEnemyTypes = this.isMixableWithOtherEnemyTypes,
                minWaveNumber = waveNumber,
                maxWaveNumber = waveNumber,
                minEnemyInWave = this.count,
                maxEnemyInWave = this.count,
                minEnemyInGroup = this.minEnemyInGroup,
                maxEnemyInGroup = this.maxEnemyInGroup,
                allowedPaths = this.paths,
                updateDamagePerWave = 0f,
                updateHealthPerWave = 0f,
                updateSpeedPerWave = 0f
            };
        }
    }
}
