/*
 * Builds a random spawn plan for a wave from a pool of enemy types, each with a remaining count,
 * and a set of paths. CreateWavePathQueueDescriptions picks an enemy type and a path it may use,
 * asks CreateSquadDescription for a squad, and appends that squad to the path's queue. Squads draw
 * counts down through GetEnemiesForSquad, and UpdateAvailableCollection drops types that run out.
 * The loop runs until the caller's availableEnemies list is empty, so that list is used up in
 * place.
 */
using LORRETEC.Game.Model;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using LORRETEC.Core.Managers;
using GalriTia.Extensions;

namespace LORRETEC.Game.LevelControl
{
    public abstract class BaseWaveDescriptionGenerator : MonoBehaviour
    {
        public LevelPathsHolder levelPathsHolder;

        // Setting
        [Header("Groups")]
        public float minSpawnDelayBetweenGroups;
        public float maxSpawnDelayBetweenGroups;
        public int minMixableEnemyInGroup;
        public int maxMixableEnemyInGroup;
        public float averageDistanceBetweenEnemiesInGroup;

        /// <summary>
        /// One enemy type and how many of it are still unplaced; count is decremented in place as
        /// squads take units.
        /// </summary>
        protected class AvailableEnemy
        {
            public EnemyDescriptor enemyDescriptor;
            public int count;
        }

        /// <summary>
        /// pathType is tested bitwise against EnemyDescriptor.allowedPaths, so a path matches an
        /// enemy when they share at least one bit.
        /// </summary>
        public class AvailablePath
        {
            public UnitsPath path;
            public AllowedPathType pathType;
            public float maxPathOffset;

        }

        protected WavePathQueueDescription[] CreateWavePathQueueDescriptions(List<AvailableEnemy> availableEnemies, List<AvailablePath> availablePaths)
        {
            List<WavePathQueueDescription> wavePathQueueDescriptions = new List<WavePathQueueDescription>(availablePaths.Count);
            for (int i = 0; i < availablePaths.Count; i++)
            {
                // A queue is created for every path up front so squads can later be appended by
                // looking the queue up by its path reference.
                wavePathQueueDescriptions.Add(new WavePathQueueDescription { path = availablePaths[i].path, squads = new List<SquadDescription>(), maxPathOffset = availablePaths[i].maxPathOffset });
            }

            while (availableEnemies.Any())
            {
                AvailableEnemy selectedEnemy = availableEnemies.RandomElement();
                AvailablePath selectedPath = availablePaths.Where(p => (selectedEnemy.enemyDescriptor.allowedPaths & p.pathType) != 0).RandomElement();

                // Random.Range with int arguments excludes the upper bound, giving 0, 1 or 2, so a
                // mixable type starts a mixed squad two times in three.
                bool mixed = selectedEnemy.enemyDescriptor.isMixableWithOtherEnemyTypes ? UnityEngine.Random.Range(0, 3) != 0 : false;
                SquadDescription squadDescription = CreateSquadDescription(selectedPath, availableEnemies, mixed);

                // Squads that came out with no enemies are not queued.
                if (squadDescription.enemies.Any())
                {
                    wavePathQueueDescriptions.FirstOrDefault(p => p.path == selectedPath.path).squads.Add(squadDescription);
                }
            }

            // Paths that received no squads are left out of the result.
            return wavePathQueueDescriptions.Where(p => p.squads.Any()).ToArray();
        }

        /// <summary>
        /// The squad's start delay is random in the min/max group delay range. An unmixed squad
        /// takes one type allowed on the path, limited by that type's own group size. A mixed squad
        /// aims for a random total and fills it from different mixable types.
        /// </summary>
        protected SquadDescription CreateSquadDescription(AvailablePath selectedPath, List<AvailableEnemy> availableEnemies, bool mixed)
        {
            SquadDescription squadDescription = new SquadDescription
            {
                enemies = new List<EnemyDescriptor>(),
                squadStartDelay = UnityEngine.Random.Range(minSpawnDelayBetweenGroups, maxSpawnDelayBetweenGroups)
            };

            if (!mixed)
            {
                AvailableEnemy enemy = availableEnemies.Where(e => (e.enemyDescriptor.allowedPaths & selectedPath.pathType) != 0).ToArray().RandomElement();
                squadDescription.enemies.AddRange(GetEnemiesForSquad(enemy, enemy.enemyDescriptor.maxEnemyInGroup));
                UpdateAvailableCollection(enemy, availableEnemies);
            }
            else
            {
                // The +1 makes maxMixableEnemyInGroup reachable; with 2 and 4 the target is 2, 3
                // or 4.
                int mixableEnemyCount = UnityEngine.Random.Range(minMixableEnemyInGroup, maxMixableEnemyInGroup + 1);
                List<AvailableEnemy> mixableAvailableEnemy = availableEnemies.Where(e => e.enemyDescriptor.isMixableWithOtherEnemyTypes && (e.enemyDescriptor.allowedPaths & selectedPath.pathType) != 0).ToList();
                while (squadDescription.enemies.Count < mixableEnemyCount && mixableAvailableEnemy.Any())
                {
                    AvailableEnemy enemy = mixableAvailableEnemy.ToArray().RandomElement();
                    squadDescription.enemies.AddRange(GetEnemiesForSquad(enemy, mixableEnemyCount - squadDescription.enemies.Count));
                    UpdateAvailableCollection(enemy, availableEnemies);

                    // Removing the type from this local list lets each type join a mixed squad at
                    // most once, even if it still has units left.
                    mixableAvailableEnemy.Remove(enemy);
                }

                // Sorting on a fresh random key per element shuffles the types together.
                squadDescription.enemies = squadDescription.enemies.OrderBy(e => UnityEngine.Random.Range(0f, 1f)).ToList();
            }

            return squadDescription;
        }

        /// <summary>
        /// Draws a random number of units between the type's group minimum and the smallest of its
        /// group maximum, maxRestriction and the units left, then subtracts it from enemy.count.
        /// Example: min 3, max 6, count 4, maxRestriction 10 gives 3 or 4; with count 2 both ends
        /// become 2.
        /// </summary>
        protected List<EnemyDescriptor> GetEnemiesForSquad(AvailableEnemy enemy, int maxRestriction)
        {
            int minCount = Mathf.Min(enemy.enemyDescriptor.minEnemyInGroup, enemy.count);
            int maxCount = Mathf.Min(enemy.enemyDescriptor.maxEnemyInGroup, maxRestriction, enemy.count);
            int countInSquad = UnityEngine.Random.Range(minCount, maxCount + 1);

            List<EnemyDescriptor> result = new List<EnemyDescriptor>(countInSquad);
            for (int i = 0; i < countInSquad; i++)
            {
                result.Add(enemy.enemyDescriptor);
            }
            enemy.count -= countInSquad;

            return result;
        }

        /// <summary>
        /// Removing exhausted types is what lets the while loop in CreateWavePathQueueDescriptions
        /// end.
        /// </summary>
        protected void UpdateAvailableCollection(AvailableEnemy enemy, List<AvailableEnemy> availableEnemies)
        {
            if (enemy.count <= 0)
            {
                availableEnemies.Remove(enemy);
            }
        }
    }
}
