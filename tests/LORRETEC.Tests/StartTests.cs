/*
 * Tests how a session starts on a fresh TestWorld. StartScene.Prepare must leave a ready
 * GameManager with player data and the initial scene active, and ending the logo must lead to
 * MainMenu. Player data saved in one session must be read back in full by the next one after
 * world.Restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Model;
using LORRETEC.Host;

namespace LORRETEC.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsThroughTheLogoToTheMainMenu()
        {
            using var world = new TestWorld();
            StartScene.Prepare();
            Engine.Run(1f);

            Assert.True(GameManager.Instance.IsReady);
            Assert.NotNull(GameManager.Instance.DataManager.PlayerData);
            Assert.Equal(StartScene.InitialSceneName, SceneManager.GetActiveScene().name);

            // EndLogoAnimation returns true here. Three seconds of engine time then bring the game
            // to MainMenu, and the GameManager instance survives the scene change.
            Assert.True(StartScene.EndLogoAnimation());
            Engine.Run(3f);

            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameManager.Instance);
        }

        [Fact]
        public void PlayerDataSavedIsLoadedByTheNextSession()
        {
            using var world = new TestWorld();
            StartScene.Prepare();
            Engine.Run(0.5f);
            PlayerData data = GameManager.Instance.DataManager.PlayerData;
            // A UTC time is stored, so the reloaded value can be compared after ToUniversalTime
            // whatever kind it is loaded with.
            var day = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            data.lastNotificationDateTime = day;
            data.maxRoundForLevels[3] = 17;
            data.campaignLevelsProgress[2] = CampaignLevelStatusType.CompletedStar2;
            data.AddTowerShot(TowerType.Laser);
            data.gameplayEvents.doubleIncomes.doubleGold = true;
            // The event is archived while Active. After reloading, it must be the only outdated
            // event, with status Outdated and its doubleExperience flag kept.
            data.gameplayEvents.ArchiveGameplayEvent(new DoubleIncomesGameplayEvent { status = GameplayEventStatusType.Active, doubleExperience = true });
            GameManager.Instance.DataManager.SavePlayerData();

            // Restart drops the objects in memory. The NotSame check below shows that the data was
            // loaded again and not reused.
            world.Restart();
            StartScene.Prepare();
            Engine.Run(0.5f);

            PlayerData loaded = GameManager.Instance.DataManager.PlayerData;
            Assert.NotSame(data, loaded);
            Assert.Equal(day, loaded.lastNotificationDateTime.ToUniversalTime());
            Assert.Equal(17, loaded.maxRoundForLevels[3]);
            Assert.Equal(CampaignLevelStatusType.CompletedStar2, loaded.campaignLevelsProgress[2]);
            Assert.Equal(1, loaded.totalTowerShots[TowerType.Laser]);
            Assert.True(loaded.gameplayEvents.doubleIncomes.doubleGold);
            var outdated = Assert.IsType<DoubleIncomesGameplayEvent>(Assert.Single(loaded.gameplayEvents.outdatedEvents));
            Assert.True(outdated.doubleExperience);
            Assert.Equal(GameplayEventStatusType.Outdated, outdated.status);
        }
    }
}
