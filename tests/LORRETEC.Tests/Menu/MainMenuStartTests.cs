/*
 * Checks the first moments of the main menu. The music and ambience start, the local game services
 * user is signed in, the intro camera move runs once per session, and the personal-data popup
 * comes before the daily reward. Time scale is read to confirm that the popups pause the game and
 * that answering them lets it run again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using VoxelBusters.NativePlugins;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.Controllers.Menu;
using LORRETEC.Ui.Controllers.Shared;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class MainMenuStartTests
    {
        [Fact]
        public void FirstStartPlaysTheIntroThenAsksForPersonalDataThenOffersTheDailyReward()
        {
            using var world = new TestWorld();
            MainMenuScene menu = Open();

            // The first two audio sources on the holder are expected to carry the menu music and
            // the ambience, in that order.
            AudioSource[] sources = GameManager.Instance.transform.Find("AudioSourcesHolder").GetComponents<AudioSource>();
            Assert.True(sources[0].isPlaying);
            Assert.Same(menu.mainMenuMusic, sources[0].clip);
            Assert.Same(menu.mainMenuAmbience, sources[1].clip);
            Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
            Assert.NotNull(Find<MainMenuViewController>());
            Assert.Null(Find<SolteRiaLogoViewController>());

            // 1.5 seconds into the intro the camera is at z = -1; by 7.5 seconds it has reached
            // the origin.
            Engine.Run(1.5f);
            Assert.Equal(-1f, menu.settings.cameraMover.transform.position.z, 3);
            Engine.Run(6f);
            Assert.Equal(Vector3.zero, menu.settings.cameraMover.transform.position);
            // The daily reward waits until the personal-data popup is answered.
            Assert.Null(Find<DailyRewardViewController>());

            Find<GDPRComplianceViewController>().YesButtonTapped();
            Engine.Step(Frame);
            Assert.Null(Find<GDPRComplianceViewController>());
            Assert.NotNull(Find<DailyRewardViewController>());
        }

        [Fact]
        public void IntroPlaysOncePerSession()
        {
            using var world = new TestWorld();
            // With the popup already shown, the reward appears after the intro and is collected;
            // reloading the menu then finds the camera already at the origin.
            Open(data => data.PlayerData.gdprCompliancePopupWasShown = true);
            Engine.Run(8f);
            Find<DailyRewardViewController>().GetRewardButtonTapped();

            SceneManager.LoadScene("MainMenu");
            Engine.Step(Frame);
            Assert.Equal(Vector3.zero, Find<MainMenuScene>().settings.cameraMover.transform.position);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PersonalDataPopupChainsToNoRewardOnceItWasCollected()
        {
            using var world = new TestWorld();
            Open(data =>
            {
                data.PlayerSessionData.initialMainMenuAnimationPlayed = true;
                data.PlayerData.dailyRewardBonusReceived = true;
            });
            Engine.Run(0.5f);
            // The personal-data popup stops time while it is open.
            Assert.Equal(0f, Time.timeScale);

            Find<GDPRComplianceViewController>().NoButtonTapped();

            Assert.Null(Find<DailyRewardViewController>());
            // Answering No records the popup as shown and personal data as not used, and the
            // reward already collected is not offered.
            Assert.False(Data.PlayerData.usePersonalData || !Data.PlayerData.gdprCompliancePopupWasShown);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
