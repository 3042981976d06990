/*
 * Builds one wave at a time from inspector data. Enemies and level paths are filtered by wave
 * number, and each enemy that is kept gets a random count. Both lists then go to the inherited
 * CreateWavePathQueueDescriptions, which produces the wave's path queues. Initialize scales escape
 * damage in place on the stored descriptors, ahead of generation.
 */
using System.Collections.Generic;
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.LevelControl
{
	//This generator used in the survival mode. It generates the wave description randomly depending on the wave number.
	public class SurvivalWaveDescriptionGenerator : BaseWaveDescriptionGenerator, IWaveDescriptionGenerator
	{
		[Header("Enemies")]
		public EnemyDescriptor[] enemies;

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the inspector, which gives
		/// these defaults and a single blank enemy.
		/// </summary>
		private void Reset()
		{
			minSpawnDelayBetweenGroups = 2f;
			maxSpawnDelayBetweenGroups = 5f;
			minMixableEnemyInGroup = 2;
			maxMixableEnemyInGroup = 9;
			averageDistanceBetweenEnemiesInGroup = 0.5f;

			enemies = new []
			{
				new EnemyDescriptor(), 
			};
		}

		public void Initialize(float damageWhenEscapeMultiplier)
		{
			for (int i = 0; i < enemies.Length; i++)
			{
				// Multiplies the stored value in place, so repeated calls compound: 10 with a
				// multiplier of 1.5 becomes 15, then 22.5 on a second call.
				enemies[i].damageWhenEscape = enemies[i].damageWhenEscape * damageWhenEscapeMultiplier;
			}
		}

		public WaveDescription GenerateWaveDescription(int waveNumber)
		{
			WaveDescription waveDescription = new WaveDescription
			{
				waveNumber = waveNumber,
				averageDistanceBetweenEnemiesInGroup = averageDistanceBetweenEnemiesInGroup
			};

			waveDescription.pathQueues = CreateWavePathQueueDescriptions(GetAvailableEnemies(waveNumber), GetAvailablePaths(waveNumber));

			return waveDescription;
		}

		public int GetMaxWave()
		{
			// Survival has no last wave, so the cap is the largest int.
			return int.MaxValue;
		}

		private List<AvailableEnemy> GetAvailableEnemies(int waveNumber)
		{
			List<AvailableEnemy> availableEnemies = new List<AvailableEnemy>(enemies.Length);
			for (int i = 0; i < enemies.Length; i++)
			{
				// A bound of 0 leaves that side open: min 3 and max 0 admit wave 3 and every later
				// wave.
				if((enemies[i].minWaveNumber == 0 || waveNumber >= enemies[i].minWaveNumber) && 
				   (enemies[i].maxWaveNumber == 0 || waveNumber <= enemies[i].maxWaveNumber))
				{
					// Integer Random.Range excludes its upper value, hence the +1: min 2 and max 4
					// yield 2, 3 or 4.
					availableEnemies.Add(new AvailableEnemy
					{
						enemyDescriptor = enemies[i],
						count = Random.Range(enemies[i].minEnemyInWave, enemies[i].maxEnemyInWave + 1)
					});
				}
			}
			return availableEnemies;
		}

		private List<AvailablePath> GetAvailablePaths(int waveNumber)
		{
			// levelPathsHolder is inherited from the base generator.
			LevelPathDescriptor[] paths = levelPathsHolder.paths;
			List<AvailablePath> availablePaths = new List<AvailablePath>(paths.Length);

			for(int i = 0; i < paths.Length; i++)
			{
				if(waveNumber >= paths[i].minWaveNumber)
				{
					// Paths have only a lower wave bound. The flag is 2^i by array index, so index
					// 0 gives 1 and index 2 gives 4, and reordering the paths changes their types.
					availablePaths.Add(new AvailablePath
					{
						path = paths[i].path,
						pathType = (AllowedPathType) (int) Mathf.Pow(2, i),
						maxPathOffset = paths[i].maxPathOffset
					});
				}
			}

			return availablePaths;
		}
	}
}
