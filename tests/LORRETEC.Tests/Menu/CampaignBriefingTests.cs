/*
 * Drives the campaign level briefing inside a TestWorld. Each test opens the briefing for a level,
 * then checks the localized story text, the zombie views fed by the scene's render-texture
 * cameras, the info box, held scrolling and the continue button. Views gathers the ZombieInfoView
 * components under the scroll content and Cameras reads the zombie cameras from the
 * CampaignLevelInfoScene, so assertions can pair views and cameras by index. The Engine.Run waits
 * between taps let animations and scene loads finish before the asserts read the results.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using LORRETEC.Game.CampaignLevelInfo;
using LORRETEC.Game.Scenes;
using LORRETEC.Host;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.View.Game;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class CampaignBriefingTests
    {
        /// <summary>
        /// GetComponentsInChildren returns the views in hierarchy order, which the tests rely on
        /// when they pair views[i] with Cameras()[i].
        /// </summary>
        private static ZombieInfoView[] Views(CampaignLevelInfoViewController briefing) =>
            briefing.scrollRect.content.GetComponentsInChildren<ZombieInfoView>();

        private static ZombieInfoCamera[] Cameras() => Find<CampaignLevelInfoScene>().zombieInfoCameras;

        [Fact]
        public void BriefingTellsTheStoryShowsTheZombiesAndContinuesToTheLevel()
        {
            using var world = new TestWorld();
            // The terms are added before OpenBriefing so the briefing can find them when it fills
            // its texts; the zombie terms describe the CharacterZombie that level 1 places in the
            // second camera.
            LocalizationManager.AddTerm("English", "STORY TITLE LEVEL 1", "The parking lot");
            LocalizationManager.AddTerm("English", "STORY LEVEL 1", "They came at dawn.");
            LocalizationManager.AddTerm("English", "ZOMBIE TITLE CHARACTERZOMBIE", "Coach");
            LocalizationManager.AddTerm("English", "ZOMBIE DESCRIPTION CHARACTERZOMBIE", "Runs laps.");
            CampaignLevelInfoViewController briefing = OpenBriefing(1);

            Assert.Equal(("The parking lot", "They came at dawn."), (briefing.levelDescriptionTitleText.text, briefing.levelStoryText.text));
            ZombieInfoView[] views = Views(briefing);
            Assert.Equal(2, views.Length);
            // Level 1 shows two zombies, and each view's image must be the render texture of the
            // camera at the same index.
            Assert.Equal(Cameras().Take(2).Select(c => (Texture)c.RenderTexture), views.Select(v => v.zombieImage.texture));
            Assert.Equal("CharacterZombie(Clone)", Cameras()[1].zombieHolder.GetChild(0).name);
            // With two views and nothing scrolled, scrollButtons[0] is expected to be inactive.
            Assert.False(briefing.scrollButtons[0].gameObject.activeSelf);

            views[1].ShowInfoButtonTapped();
            // The one-second run lets the info box open before its title and description are read.
            Engine.Run(1f);
            Assert.True(briefing.boxView.gameObject.activeSelf);
            Assert.Equal(("Coach", "Runs laps."), (briefing.boxView.zombieTitleText.text, briefing.boxView.zombieDescriptionText.text));

            // The level scene is registered before Continue so the load has a scene to build; the
            // 2.5 seconds cover the transition before the active scene name is read.
            SceneManager.RegisterScene("SouthEastParkingLot", StartScene.BuildMainCamera);
            briefing.ContinueButtonTapped();
            Engine.Run(2.5f);
            Assert.Equal("SouthEastParkingLot", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void InfoBoxClosesAndTheListComesBack()
        {
            using var world = new TestWorld();
            CampaignLevelInfoViewController briefing = OpenBriefing(1);
            ZombieInfoView[] views = Views(briefing);
            views[1].ShowInfoButtonTapped();
            Engine.Run(1f);
            // While the box is open, the other views' info buttons are hidden.
            Assert.False(views[0].zombieInfoButton.gameObject.activeSelf);

            briefing.boxView.CloseButtonTapped();
            Engine.Run(1f);

            Assert.False(briefing.boxView.gameObject.activeSelf);
            Assert.True(views[0].zombieInfoButton.gameObject.activeSelf && briefing.scrollRect.horizontal);
            // The zombie image must be back at scale 1 to three decimal places, so the closing
            // animation has to finish within the one-second run.
            Assert.Equal(1f, views[0].zombieImage.transform.localScale.x, 3);
        }

        [Fact]
        public void ScrollButtonsMoveTheListWhileHeld()
        {
            using var world = new TestWorld();
            CampaignLevelInfoViewController briefing = OpenBriefing(2);
            float start = briefing.scrollRect.horizontalNormalizedPosition;

            briefing.ScrollRightButtonPointerDown();
            Engine.Run(0.5f);
            briefing.ScrollRightButtonPointerUp();
            float position = briefing.scrollRect.horizontalNormalizedPosition;
            Engine.Run(0.5f);
            briefing.ScrollPositionChanged();

            // Half a second of holding the right button moves the normalized position by about
            // 0.625; with precision 1, the difference only has to round to the same one-decimal
            // value.
            Assert.Equal(0.625f, position - start, 1);
            // After pointer up the list must not drift during the next half second, which shows
            // that the movement comes only from holding the button.
            Assert.Equal(position, briefing.scrollRect.horizontalNormalizedPosition);
            // Once the list has scrolled, ScrollPositionChanged is expected to switch off the
            // first zombie's camera.
            Assert.False(Cameras()[0].GetComponent<UnityEngine.Camera>().enabled);
        }

        /// <summary>
        /// Each slot is taken as 400 units wide: 1.5 slots moves the content to x = -600, which is
        /// expected to turn off camera 0 and leave the other three rendering.
        /// </summary>
        [Theory]
        [InlineData(0f, new[] { true, true, true, true })]
        [InlineData(1.5f, new[] { false, true, true, true })]
        public void OnlyTheZombiesInViewRender(float slotsScrolled, bool[] rendering)
        {
            using var world = new TestWorld();
            CampaignLevelInfoViewController briefing = OpenBriefing(2);
            // Level 2 fills every zombie camera, and the right scroll button must be active.
            Assert.Equal(ZombieCameras, Views(briefing).Length);
            Assert.True(briefing.scrollButtons[1].gameObject.activeSelf);

            briefing.scrollRect.content.anchoredPosition = new Vector2(-400 * slotsScrolled, 0);
            briefing.ScrollPositionChanged();

            Assert.Equal(rendering, Cameras().Select(c => c.GetComponent<UnityEngine.Camera>().enabled));
        }
    }
}
