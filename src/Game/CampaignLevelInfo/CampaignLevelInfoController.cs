/*
 * Drives the campaign level info scene for the level in PlayerSessionData: each enemy the
 * settings list for that level gets one ZombieInfoCamera showing its model (enemies beyond the
 * cameras are left out), the story texts come from the level's localization terms, and only the
 * cameras of slots in view render while the list scrolls. LoadLevel opens the level itself.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Game;

namespace LORRETEC.Game.CampaignLevelInfo
{
    public class CampaignLevelInfoController : MonoBehaviour
    {
        /// <summary>
        /// Slots the list shows at once; the view shows its scroll buttons only beyond three.
        /// </summary>
        private const int VISIBLE_ZOMBIES_COUNT = 3;

        private ZombieInfoCamera[] zombieInfoCameras;
        private ZombieInfoStorage zombieInfoStorage;
        private CampaignLevelInfoSceneSettings.LevelInfoItem levelInfo;
        private int levelNumber;
        private int zombiesCount;

        DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        AnalyticsManager AnalyticsManager { get { return GameManager.Instance.AnalyticsManager; } }

        public void Initialize(CampaignLevelInfoViewController view, ZombieInfoCamera[] zombieInfoCameras, ZombieInfoStorage zombieInfoStorage, CampaignLevelInfoSceneSettings settings)
        {
            this.zombieInfoCameras = zombieInfoCameras;
            this.zombieInfoStorage = zombieInfoStorage;

            // Campaign levels are numbered from 1.
            levelNumber = DataManager.PlayerSessionData.currentLevel;
            levelInfo = settings.levels[levelNumber - 1];
        }

        public List<ZombieInfoViewModel> GetZombieViewModels()
        {
            zombiesCount = Mathf.Min(levelInfo.enemies.Length, zombieInfoCameras.Length);
            var models = new List<ZombieInfoViewModel>(zombiesCount);

            for (int i = 0; i < zombiesCount; i++)
            {
                var enemyId = levelInfo.enemies[i];
                var zombieInfoCamera = zombieInfoCameras[i];
                zombieInfoCamera.ShowZombie(zombieInfoStorage.GetZombiePrefab(enemyId));

                var term = enemyId.ToString().ToUpperInvariant();
                models.Add(new ZombieInfoViewModel
                {
                    renderTexture = zombieInfoCamera.RenderTexture,
                    zombieTitle = ScriptLocalization.Get("ZOMBIE TITLE " + term),
                    zombieDescription = ScriptLocalization.Get("ZOMBIE DESCRIPTION " + term)
                });
            }

            return models;
        }

        /// <summary>
        /// slotsOffset is how many slots the list has scrolled past; the slots from there on that
        /// can be seen, the partly seen one at the end too, keep their cameras rendering.
        /// </summary>
        public void ScrollPositionChanged(float slotsOffset)
        {
            int firstVisible = Mathf.FloorToInt(slotsOffset);

            for (int i = 0; i < zombieInfoCameras.Length; i++)
            {
                bool visible = i < zombiesCount && i >= firstVisible && i <= firstVisible + VISIBLE_ZOMBIES_COUNT;
                zombieInfoCameras[i].SetRendering(visible);
            }
        }

        public string GetStoryTitle()
        {
            return ScriptLocalization.Get("STORY TITLE LEVEL " + levelNumber);
        }

        public string GetLevelStory()
        {
            return ScriptLocalization.Get("STORY LEVEL " + levelNumber);
        }

        public void LoadLevel()
        {
            string level = SceneNames.GetLevelSceneNameForCampaign(levelNumber);

            AnalyticsManager.LogScreen(level);
            NavigationManager.LoadScene(level, SceneTransitionType.FadeInOut);
        }
    }
}
