/*
 * Runs the timed spawning of a generated wave, advancing all path queues side by side each frame.
 * Per-path progress lives in four arrays indexed by queue: countdown timer, current squad, current
 * enemy and last spawned enemy. SpawnWave resets these arrays. Update calls ProcessWave, which
 * steps each unfinished path through ProcessPath and ends the wave once every timer holds
 * PATH_EMPTY. Initialize stores the health multiplier and callbacks that each spawned enemy
 * receives.
 */
using UnityEngine;
using LORRETEC.Game.Model;
using System.Linq;
using System;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.LevelControl
{
    public class EnemySpawn : MonoBehaviour
    {
        /// <summary>
        /// Smallest gap kept between a new enemy and the previous still-living one from the same
        /// path.
        /// </summary>
        private const float MIN_ENEMY_DISTANCE = 0.24f;
        /// <summary>
        /// Timer sentinel for a path whose queue is finished; ProcessWave skips such paths.
        /// </summary>
        private const float PATH_EMPTY = -1f;

        public ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }

        private float enemyHealthMultiplier;

        private Action<Enemy> enemySpawnedCallback;
        private Action<Enemy> enemyDiedCallback;
        private Action<Enemy> enemyTargetReachedCallback;
        private Action<int> graveRewardReachedCallback;

        private Transform enemiesContainer;

        private WaveDescription wave;
        private Action waveSpawnCompletedCallback;
        private bool waveInProgress;

        private float[] pathTimers;
        private int[] currentSquadIndexes;
        private int[] currentEnemyIndexes;
        private Enemy[] lastSpawnedEnemys;

        private float pauseTime;

        private void Awake()
        {
            enemiesContainer = new GameObject("Enemies Container").transform;
            waveInProgress = false;
        }

        private void Update()
        {
            if (!waveInProgress)
            {
                return;
            }

            // While paused, ProcessWave is not called, so path timers are frozen rather than
            // counting down.
            if (pauseTime > 0)
            {
                pauseTime -= Time.deltaTime;
                return;
            }

            ProcessWave(wave);
        }

        public void Initialize(float enemyHealthMultiplier, Action<Enemy> enemySpawnedCallback, Action<Enemy> enemyDiedCallback, Action<Enemy> enemyTargetReachedCallback, Action<int> graveRewardReachedCallback)
        {
            this.enemyHealthMultiplier = enemyHealthMultiplier;
            this.enemySpawnedCallback = enemySpawnedCallback;
            this.enemyDiedCallback = enemyDiedCallback;
            this.enemyTargetReachedCallback = enemyTargetReachedCallback;
            this.graveRewardReachedCallback = graveRewardReachedCallback;
        }

        public void SpawnWave(WaveDescription wave, Action waveSpawnCompletedCallback)
        {
            if (waveInProgress)
            {
                Debug.LogWarning("EnemySpawn->SpawnWave: in process");
                return;
            }

            // An empty wave completes at once without touching any spawner state.
            if (wave.pathQueues.Length == 0)
            {
                waveSpawnCompletedCallback();
                return;
            }

            this.wave = wave;
            this.waveSpawnCompletedCallback = waveSpawnCompletedCallback;
            waveInProgress = true;
            pauseTime = 0;

            pathTimers = new float[wave.pathQueues.Length];
            currentSquadIndexes = new int[wave.pathQueues.Length];
            currentEnemyIndexes = new int[wave.pathQueues.Length];
            lastSpawnedEnemys = new Enemy[wave.pathQueues.Length];
            for (int i = 0; i < wave.pathQueues.Length; i++)
            {
                // Each path first waits for its first squad's start delay; indexing squads[0]
                // means every queue passed in needs at least one squad.
                pathTimers[i] = wave.pathQueues[i].squads[0].squadStartDelay;
                currentSquadIndexes[i] = 0;
                currentEnemyIndexes[i] = 0;
            }
        }

        /// <summary>
        /// Halts spawning without invoking the completion callback; a later SpawnWave starts over.
        /// </summary>
        public void StopWave()
        {
            waveInProgress = false;
        }

        public void AddPauseTime(float time)
        {
            // Pauses do not add up; the longer of the remaining and the requested pause wins, so
            // asking for 1 while 2 remain leaves 2.
            pauseTime = Mathf.Max(pauseTime, time);
        }

        public void RemovePauseTime()
        {
            pauseTime = 0;
        }

        private void SpawnComplited()
        {
            // The flag is cleared before the callback, so the callback can call SpawnWave for the
            // next wave without being rejected as in progress.
            waveInProgress = false;

            if (waveSpawnCompletedCallback != null)
            {
                waveSpawnCompletedCallback();
            }
        }

        private void ProcessWave(WaveDescription wave)
        {
            bool isAllPathComplited = true;
            for (int pathQueuesIndex = 0; pathQueuesIndex < pathTimers.Length; pathQueuesIndex++)
            {
                if (pathTimers[pathQueuesIndex] == PATH_EMPTY)
                {
                    continue;
                }

                isAllPathComplited = false;
                ProcessPath(pathQueuesIndex);
            }

            if (isAllPathComplited)
            {
                SpawnComplited();
            }
        }

        /// <summary>
        /// Spawns at most one enemy per path per frame once its timer runs out. It then sets the
        /// next wait: the spacing within the squad, the next squad's start delay, or PATH_EMPTY
        /// when the queue is done.
        /// </summary>
        private void ProcessPath(int pathIndex)
        {
            pathTimers[pathIndex] -= Time.deltaTime;
            if (pathTimers[pathIndex] > 0)
            {
                return;
            }

            lastSpawnedEnemys[pathIndex] = SpawnEnemy(wave.waveNumber, wave.pathQueues[pathIndex].squads[currentSquadIndexes[pathIndex]].enemies[currentEnemyIndexes[pathIndex]], wave.pathQueues[pathIndex], lastSpawnedEnemys[pathIndex]);
            currentEnemyIndexes[pathIndex]++;

            if (currentEnemyIndexes[pathIndex] < wave.pathQueues[pathIndex].squads[currentSquadIndexes[pathIndex]].enemies.Count)
            {
                // The time gap is distance over the new enemy's speed, e.g. 0.5 / 2 = 0.25 s;
                // assigning rather than adding drops any overshoot below zero.
                pathTimers[pathIndex] = wave.averageDistanceBetweenEnemiesInGroup / lastSpawnedEnemys[pathIndex].GetCurrentSpeed();
                return;
            }

            currentSquadIndexes[pathIndex]++;

            if (currentSquadIndexes[pathIndex] < wave.pathQueues[pathIndex].squads.Count)
            {
                currentEnemyIndexes[pathIndex] = 0;
                pathTimers[pathIndex] = wave.pathQueues[pathIndex].squads[currentSquadIndexes[pathIndex]].squadStartDelay;
                return;
            }

            pathTimers[pathIndex] = PATH_EMPTY;
        }

        /// <summary>
        /// Takes a pooled instance at the path start, initializes it with wave, descriptor, health
        /// multiplier, path and callbacks, then offsets it.
        /// </summary>
        private Enemy SpawnEnemy(int waveNumber, EnemyDescriptor enemyDescriptor, WavePathQueueDescription pathQueue, Enemy lastSpawnedEnemy)
        {
            GameObject spawnedEnemy = ObjectPoolManager.Spawn(enemyDescriptor.enemyPrefab.gameObject, enemiesContainer, pathQueue.path.GetStart().position, Quaternion.identity);
            Enemy enemy = spawnedEnemy.GetComponent<Enemy>();
            enemy.Initialize(waveNumber, enemyDescriptor, enemyHealthMultiplier, pathQueue.path, enemyDiedCallback, enemyTargetReachedCallback, graveRewardReachedCallback);

            // The offset is uniform within a square of half-width maxPathOffset on X and Z, with
            // no vertical part.
            Vector3 offset = new Vector3(UnityEngine.Random.Range(-pathQueue.maxPathOffset, pathQueue.maxPathOffset), 0, UnityEngine.Random.Range(-pathQueue.maxPathOffset, pathQueue.maxPathOffset));

            if (lastSpawnedEnemy != null && !lastSpawnedEnemy.GetHealth().IsDead)
            {
                Vector3 newPosition = enemy.transform.position + offset;
                if (Vector3.Distance(newPosition, lastSpawnedEnemy.transform.position) < MIN_ENEMY_DISTANCE)
                {
                    // Moves the new position out along the same direction to exactly
                    // MIN_ENEMY_DISTANCE from the previous enemy; with both at the start, a rolled
                    // offset of (0.1, 0, 0) becomes (0.24, 0, 0).
                    offset = (newPosition - lastSpawnedEnemy.transform.position).normalized * MIN_ENEMY_DISTANCE + lastSpawnedEnemy.transform.position - enemy.transform.position;
                }
            }

            enemy.SetOffset(offset);

            if (enemySpawnedCallback != null)
            {
                enemySpawnedCallback.Invoke(enemy);
            }
            return enemy;
        }
    }
}
