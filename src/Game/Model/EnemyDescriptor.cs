/*
 * Spawn settings for one enemy type: base stats, rewards, the wave range and counts it may appear
 * with, per-wave growth rates, and the allowed paths as a flags value.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [Serializable]
    public class EnemyDescriptor
    {
        public Enemy enemyPrefab;
        [HideInInspector]
        public float scaleFactor = 1.0f;
        [Header("Main attributes")]
        public float health = 100f;
        [Tooltip("Regeneration speed percent per sec")]
        public float regenerationSpeedPercent;
        public float movementSpeed = 1.0f;

        /// <summary>
        /// Data saved under the old name damageWhenEscapePercent still loads into this field;
        /// dropping the attribute would reset such saved values to the default of 2.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("damageWhenEscapePercent")]
        public float damageWhenEscape = 2.0f;
        public int deathReward = 10;
        public int graveStoneTapReward = 5;
        public bool gravestoneRewardCanBeOverridden = true;
        public bool isMixableWithOtherEnemyTypes = true;

        [Header("Waves")]
        [Tooltip("From which round can be spawned, 0 means beginning")]
        public int minWaveNumber;
        [Tooltip("Before which round can be spawned, 0 it is every round")]
        public int maxWaveNumber;
        public int minEnemyInWave;
        public int maxEnemyInWave;
        public int minEnemyInGroup;
        public int maxEnemyInGroup;

        /// <summary>
        /// Per-wave growth rates default to 0.025; CampaignEnemyDescriptor.ToEnemyDescriptor sets
        /// all three to zero.
        /// </summary>
        public float updateHealthPerWave = 0.025f;
        public float updateSpeedPerWave = 0.025f;
        public float updateDamagePerWave = 0.025f;

        [EnumFlag]
        public AllowedPathType allowedPaths = AllowedPathType.A;
    }
}
