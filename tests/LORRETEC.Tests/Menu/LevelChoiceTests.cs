/*
 * Checks picking levels from the main menu. OpenLevels taps the levels collection, chooses
 * campaign or survival in the mode book and returns the settled menu with the level photos ready
 * to tap. Tests tap a photo, check whether its difficulty menu opens and which material it shows,
 * pick a difficulty, then read the session data and the active scene. They also read the book's
 * zombie count and campaign percent, and check that Back closes an open difficulty menu so another
 * level can be chosen.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Scenes;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class LevelChoiceTests
    {
        /// <summary>Taps the levels collection, picks the mode in the book and waits at the level photos.</summary>
        private static MainMenuScene OpenLevels(GameModeType mode, Action<DataManager> prepare = null)
        {
            MainMenuScene menu = OpenSettled(prepare);
            // Each half-second run lets the book open and then the photos appear before the next
            // step.
            Tap(menu.settings.levelsCollectionTappableObject);
            Engine.Run(0.5f);
            if (mode == GameModeType.Campaign)
                menu.modeSelection.OnPlayCampaignButtonTapped();
            else
                menu.modeSelection.OnPlaySurvivalButtonTapped();
            Engine.Run(0.5f);
            return menu;
        }

        [Theory]
        [InlineData(GameModeType.Campaign, "CampaignLevelInfo")]
        [InlineData(GameModeType.Survival, "NorthEastParkingLot")]
        public void PickingALevelAndDifficultyStartsIt(GameModeType mode, string scene)
        {
            using var world = new TestWorld();
            LevelPhoto photo = OpenLevels(mode).levelSelection.photos[0];
            // Only survival loads a level scene directly, so only that mode needs the scene
            // registered; campaign goes to the CampaignLevelInfo briefing.
            if (mode == GameModeType.Survival)
                SceneManager.RegisterScene(scene, LORRETEC.Host.StartScene.BuildMainCamera);

            Tap(photo);
            Assert.True(photo.difficultyMenu.gameObject.activeSelf);
            photo.difficultyMenu.HardButtonTapped();

            PlayerSessionData session = Data.PlayerSessionData;
            // Tapping Hard on the first photo sets level 1, hard difficulty and the chosen mode
            // before the scene changes; the three seconds cover the load.
            Assert.Equal((1, GameDifficultyType.Hard, mode), (session.currentLevel, session.currentDifficulty, session.gameMode));
            Engine.Run(3f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Level 2 opens in campaign once level 1 has any completed status, even zero stars. In
        /// survival it opens once experience reaches 40 whatever the campaign status, and 39 is not
        /// enough.
        /// </summary>
        [Theory]
        [InlineData(GameModeType.Campaign, CampaignLevelStatusType.NotCompleted, 0, false)]
        [InlineData(GameModeType.Campaign, CampaignLevelStatusType.CompletedStar0, 0, true)]
        [InlineData(GameModeType.Survival, CampaignLevelStatusType.CompletedStar3, 39, false)]
        [InlineData(GameModeType.Survival, CampaignLevelStatusType.NotCompleted, 40, true)]
        public void SecondLevelOpensByCampaignProgressOrPlayerLevel(GameModeType mode, CampaignLevelStatusType first, int experience, bool open)
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenLevels(mode, data =>
            {
                data.PlayerData.SetCampaignLevelStatus(1, first);
                data.PlayerData.currentExperience = experience;
            });
            LevelPhoto photo = menu.levelSelection.photos[1];

            Tap(photo);
            Assert.Equal(open, photo.difficultyMenu.gameObject.activeSelf);
            // A locked survival photo, for example, must show the material named LockSurvival.
            string material = (open ? "Unlock" : "Lock") + mode;
            Assert.Equal(material, photo.renderers[0].sharedMaterial.name);
        }

        [Fact]
        public void BookShowsZombiesStoppedAndCampaignProgress()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettled(data =>
            {
                data.PlayerData.totalKilledZombiesEasy = 5;
                data.PlayerData.totalKilledZombiesZombied = 7;
                data.PlayerData.SetCampaignLevelStatus(1, CampaignLevelStatusType.CompletedStar3);
                data.PlayerData.SetCampaignLevelStatus(2, CampaignLevelStatusType.CompletedStar0);
            });

            Tap(menu.settings.levelsCollectionTappableObject);

            // The count adds the easy and zombied kills, 5 + 7 = 12; with levels 1 and 2 completed
            // at three and zero stars, progress reads 15% in the text and 0.15 in the fill.
            Assert.Equal("12", menu.modeSelection.zombieCountText.text);
            Assert.Equal("15%", menu.modeSelection.campaignPercentText.text);
            Assert.Equal(0.15f, menu.modeSelection.campaignPercentFill.fillAmount, 3);
        }

        [Fact]
        public void BackFromTheDifficultyMenuLetsAnotherLevelBeChosen()
        {
            using var world = new TestWorld();
            // 100 experience unlocks the second survival photo, so a menu that stays closed is
            // caused by the open first menu, not by a lock.
            MainMenuScene menu = OpenLevels(GameModeType.Survival, data => data.PlayerData.currentExperience = 100);
            LevelPhoto first = menu.levelSelection.photos[0], second = menu.levelSelection.photos[1];
            var view = Find<LORRETEC.Ui.Controllers.Menu.MainMenuViewController>();

            Tap(first);
            // While the first photo's difficulty menu is open, tapping the second does not open
            // its menu.
            Tap(second);
            Assert.False(second.difficultyMenu.gameObject.activeSelf);
            // Back closes the open menu, after which the second photo can open its own.
            view.BackButtonTapped();
            Assert.False(first.difficultyMenu.gameObject.activeSelf);
            Tap(second);
            Assert.True(second.difficultyMenu.gameObject.activeSelf);
        }
    }
}
