/*
 * Sets up a gameplay level once GameManager is ready. It rebuilds the object pool for this level
 * and spawns the shared particle systems. It then creates GameLevelController and the game view
 * and wires them with the inspector references, the level type and the music for the current mode.
 * Enemy pool sizes depend on the session's game mode: survival reserves a flat 40 per enemy type,
 * while campaign reserves the largest count of each type found in any single wave. Common effects
 * and every tower's bullet prefab get fixed pool sizes.
 */
using UnityEngine;
using LORRETEC.Ui.Controllers.Game;
using System.Collections;
using LORRETEC.Core.Managers;
using LORRETEC.Game.LevelControl;
using LORRETEC.ScriptableObjects;
using System.Collections.Generic;
using LORRETEC.Game.Model;
using LORRETEC.Game.Effects;
using LORRETEC.Core.Models;

namespace LORRETEC.Game.Scenes
{
    public class LevelScene : MonoBehaviour
    {
        public AudioClip survivalLevelMusic;
        public AudioClip campaignLevelMusic;
        public GridHolder grid;
        public WorldGround ground;
        public LevelDescription level;

        [EnumFlag]
        public LevelType levelType = LevelType.OutdoorLevel;

        NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }
        DataManager DataManager { get { return GameManager.Instance.DataManager; } }

        bool IsReady { get { return GameManager.Instance.IsReady; } }

        void Start()
        {
            InitializeLevel();
        }

        void InitializeLevel()
        {
            StartCoroutine(LoadLevel());
        }

        IEnumerator LoadLevel()
        {
            while (!IsReady)
            {
                yield return null;
            }

            // The pools and global particles are created before the level controller exists, so
            // they are ready before anything asks for them.
            InitializeObjectPool();
            InitializeScene();

            GameLevelController gameLevelController = gameObject.AddComponent<GameLevelController>();
            NavigationItem navigationItem = NavigationManager.Navigate(GameViewController.ResourcePath, NavigationType.Root);
            GameViewController view = navigationItem.gameObject.GetComponent<GameViewController>();
            // The view receives the navigation item and controller first; the controller is
            // initialized with the view and level data afterwards.
            view.Initialize(navigationItem, gameLevelController);
            gameLevelController.Initialize(view, level, grid, ground, GetLevelMusic(), levelType);
        }

        void InitializeObjectPool()
        {
            // Removes the pools of the previous scene, so enemies or effects from another level
            // are not kept around.
            ObjectPoolManager.ClearPool();

            // Level specific enemies
            Dictionary<Enemy, int> enemiesObjectPoolRequirements = 
                (DataManager.PlayerSessionData.gameMode == GameModeType.Campaign) ? MaxEnemiesCountPerWaveForCampaign() : MaxEnemiesCountPerWaveForSurvival();

            // Related effects & prefabs
            CommonPrefabsHolder commonPrefabs = DataManager.GetCommonPrefabs();
            // These counts are fixed for every level, whatever its enemies or mode.
            ObjectPoolManager.CreatePool(commonPrefabs.unitHealthBarPrefab.gameObject, 100);
            ObjectPoolManager.CreatePool(commonPrefabs.graveVfxPrefab.gameObject, 100);
            ObjectPoolManager.CreatePool(commonPrefabs.electricHitVfxPrefab.gameObject, 4);
            ObjectPoolManager.CreatePool(commonPrefabs.smokePuffsVfx.gameObject, 16);
            ObjectPoolManager.CreatePool(commonPrefabs.lacrosseBeakerGroundPrefab.gameObject, 8);
            ObjectPoolManager.CreatePool(commonPrefabs.graveRewardPrefab.gameObject, 100);
            ObjectPoolManager.CreatePool(commonPrefabs.musicDefenseItemSequence.gameObject, 1);

            // Enemies
            foreach (var requirement in enemiesObjectPoolRequirements)
            {
                // Each dictionary key is a distinct enemy prefab, so each type gets exactly one
                // pool sized by its requirement.
                ObjectPoolManager.CreatePool(requirement.Key.gameObject, requirement.Value);
            }

            // Towers
            TowerDescriptor[] towersDescriptors = DataManager.GetAllTowerDescriptors();
            foreach (TowerDescriptor towerDescriptor in towersDescriptors)
            {
                // The bullet is reached through each descriptor's tower prefab, its DefensiveTower
                // and its weapon; four bullets are pooled per tower descriptor.
                ObjectPoolManager.CreatePool(towerDescriptor.movableTowerPrefab.defensiveTowerScript.weapon.bulletPrefab.gameObject, 4);
            }
        }

        #region Enemies for Object Pool

        /// <summary>
        /// Returns maximum count of enemies of same type per wave for Survival game mode.
        /// </summary>
        Dictionary<Enemy, int> MaxEnemiesCountPerWaveForSurvival()
        {
            Dictionary<Enemy, int> requirements = new Dictionary<Enemy, int>();

            // In survival mode there could be 40 enemies maximum in every wave
            foreach (var enemy in level.waveGeneratorSurvival.enemies)
            {
                // A prefab listed twice still gets 40, not 80; entries are not summed in survival.
                if (requirements.ContainsKey(enemy.enemyPrefab))
                {
                    requirements[enemy.enemyPrefab] = 40;
                }
                else
                {
                    requirements.Add(enemy.enemyPrefab, 40);
                }
            }

            return requirements;
        }

        /// <summary>
        /// Returns maximum count of enemies of same type per wave for Campaign game mode.
        /// </summary>
        Dictionary<Enemy, int> MaxEnemiesCountPerWaveForCampaign()
        {
            Dictionary<Enemy, int> overallRequirements = new Dictionary<Enemy, int>();
            Dictionary<Enemy, int> waveRequirements = new Dictionary<Enemy, int>();

            // In campaign mode zombies count may differ from wave to wave
            foreach (var wave in level.waveGeneratorCampaign.waves)
            {
                // The per-wave dictionary is reused and cleared here, so counts from one wave
                // never add into the next.
                waveRequirements.Clear();

                foreach (var enemy in wave.enemies)
                {
                    if (waveRequirements.ContainsKey(enemy.enemyPrefab))
                    {
                        // Entries for the same prefab within one wave are summed.
                        waveRequirements[enemy.enemyPrefab] += enemy.count;
                    }
                    else
                    {
                        waveRequirements.Add(enemy.enemyPrefab, enemy.count);
                    }
                }

                foreach (var waveReqirement in waveRequirements)
                {
                    if (overallRequirements.ContainsKey(waveReqirement.Key))
                    {
                        // Across waves the maximum is kept. For example, wave 1 with A:5 and A:3
                        // gives 8, and wave 2 with A:6 keeps 8.
                        overallRequirements[waveReqirement.Key] = Mathf.Max(waveReqirement.Value, overallRequirements[waveReqirement.Key]);
                    }
                    else
                    {
                        overallRequirements.Add(waveReqirement.Key, waveReqirement.Value);
                    }
                }
            }

            return overallRequirements;
        }

        #endregion

        /// <summary>
		/// Place particles of dead zombie and laccross ball hit which are same for all levels
		/// </summary>
        void InitializeScene()
        {
            CommonPrefabsHolder commonPrefabs = DataManager.GetCommonPrefabs();
            // One instance of each global particle system is created per level load.
            Instantiate(commonPrefabs.graveGlobalParticleSystem);
            Instantiate(commonPrefabs.lacrosseHitGlobalParticleSystem);
        }

        /// <summary>
        /// Return proper music for current mode (campaig or survival)
        /// </summary>
        AudioClip GetLevelMusic()
        {
            // Any mode other than Campaign gets the survival track.
            return (DataManager.PlayerSessionData.gameMode == GameModeType.Campaign) ? campaignLevelMusic : survivalLevelMusic;
        }
    }
}
