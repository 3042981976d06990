/*
 * Tests the settings blueprint of the main menu on a fresh TestWorld per test. Each test opens the
 * menu through the shared scene helpers, calls the controller's handlers directly as a tap would,
 * and checks both the visible UI and the player data. Some tests call world.Restart and reopen the
 * menu to show that a setting survives into the next session. They rely on TestWorld keeping its
 * prefs file across that restart. Messaging topics, achievement progress and opened links are
 * checked through the state the plugins record.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Firebase.Messaging;
using VoxelBusters.NativePlugins;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.Controllers.Menu;
using LORRETEC.Ui.Controllers.Shared;
using LORRETEC.Ui.View.Menu;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class SettingsMenuTests
    {
        /// <summary>
        /// The messaging topic that the notifications toggle joins or leaves, checked against
        /// FirebaseMessaging.SubscribedTopics.
        /// </summary>
        private const string Topic = "gameplay_events";

        /// <summary>
        /// Lets prepare edit the DataManager before the menu settles, then taps the settings object
        /// and runs one second so the blueprint is open. It returns the whole menu, not the
        /// controller, so tests can also read the chalkboard.
        /// </summary>
        private static MainMenuScene OpenSettings(Action<DataManager> prepare = null)
        {
            MainMenuScene menu = OpenSettled(prepare);
            Tap(menu.settings.settingsTappableObject);
            Engine.Run(1f);
            return menu;
        }

        [Fact]
        public void VolumesAndNotificationsAreAppliedAndKept()
        {
            using var world = new TestWorld();
            SettingsBlueprintMenuController settings = OpenSettings().settingsBlueprintMenuController;
            // Messaging is waited for before any toggle press, so the topic checks below see only
            // the effect of the toggle.
            WaitForMessaging();

            // Each slider value is set and then its handler is called explicitly, so the
            // controller reads the new value from the slider itself.
            settings.musicSlider.value = 0.2f;
            settings.MusicSliderValueChanged();
            settings.soundSlider.value = 0f;
            settings.SoundSliderValueChanged();
            // A single press turns notifications off. The later false flag and the second press
            // that resubscribes show that they start on.
            settings.NotificationsTogglePressed();

            // The holder's AudioSources are read by index: index 0 holds the music volume and
            // index 2 the sound volume.
            AudioSource[] sources = GameManager.Instance.transform.Find("AudioSourcesHolder").GetComponents<AudioSource>();
            Assert.Equal((0.2f, 0f), (sources[0].volume, sources[2].volume));
            // A music value of 0.2 is shown as the whole percentage "20%".
            Assert.Equal("20%", settings.musicValueText.text);
            Assert.True(settings.soundOffImage.gameObject.activeSelf && settings.notificationsIconOffImage.gameObject.activeSelf);
            Assert.DoesNotContain(Topic, FirebaseMessaging.SubscribedTopics);

            // Restart quits and clears memory but keeps the prefs file, so the values checked
            // below can only come from saved data.
            world.Restart();
            settings = OpenSettled().settingsBlueprintMenuController;
            Assert.Equal((0.2f, 0f, false), (settings.musicSlider.value, settings.soundSlider.value, Data.PlayerData.notifications));
            // Pressing again after the restart flips the saved false value back on, which must
            // resubscribe the topic.
            settings.NotificationsTogglePressed();
            Assert.Contains(Topic, FirebaseMessaging.SubscribedTopics);
        }

        /// <summary>
        /// Each case pairs a social button name with the achievement id it completes.
        /// </summary>
        [Theory]
        [InlineData("Facebook", "SOCIAL_FACEBOOK")]
        [InlineData("Instagram", "SOCIAL_INSTAGRAM")]
        [InlineData("Twitter", "SOCIAL_TWITTER")]
        public void FollowBonusIsGivenOnce(string network, string achievement)
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettings();
            // The handler is found by name. If a case names no public method, GetMethod returns
            // null and the Invoke below throws, failing that case.
            var tapped = typeof(SettingsBlueprintMenuController).GetMethod(network + "ButtonTapped");

            tapped.Invoke(menu.settingsBlueprintMenuController, null);
            tapped.Invoke(menu.settingsBlueprintMenuController, null);

            // Only the first tap pays. After two taps experience equals one FollowBonus, and the
            // chalkboard text shows it at once.
            Assert.Equal(FollowBonus, Data.PlayerData.currentExperience);
            Assert.Equal(FollowBonus.ToString(), menu.playerStatsChalkBoard.totalExpCountText.text);
            // Both taps still open a link, so the once-only rule covers the bonus, not the link.
            Assert.Equal(2, Application.OpenedUrls.Count);
            Assert.Equal(100, NPBinding.GameServices.AchievementProgress[achievement]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ProgressIsResetOnlyAfterConfirmation(bool confirm)
        {
            using var world = new TestWorld();
            // Before the menu opens, the player gets 500 experience and a completed first level,
            // so a reset has something to clear.
            MainMenuScene menu = OpenSettings(data =>
            {
                data.PlayerData.currentExperience = 500;
                data.PlayerData.SetCampaignLevelStatus(1, CampaignLevelStatusType.CompletedStar1);
            });

            menu.settingsBlueprintMenuController.ResetGameButtonTapped();
            var confirmation = Find<ConfirmationViewController>();
            if (confirm)
                confirmation.YesButtonTapped();
            else
                confirmation.NoButtonTapped();
            // One frame lets the dialog close. Either answer must remove it.
            Engine.Step(Frame);

            Assert.Null(Find<ConfirmationViewController>());
            // Confirming gives 0, NotCompleted and "0". Declining leaves 500, CompletedStar1 and
            // "500".
            Assert.Equal(confirm ? 0 : 500, Data.PlayerData.currentExperience);
            Assert.Equal(confirm ? CampaignLevelStatusType.NotCompleted : CampaignLevelStatusType.CompletedStar1, Data.PlayerData.GetCampaignLevelStatus(1));
            Assert.Equal(confirm ? "0" : "500", menu.playerStatsChalkBoard.totalExpCountText.text);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NoAdsIsBoughtOnlyFromAStoreThatSells(bool paid)
        {
            using var world = new TestWorld();
            SettingsBlueprintMenuController settings = OpenSettings().settingsBlueprintMenuController;
            // Paid is set after the menu opens and before the press. The test expects a purchase
            // only when it is true.
            StandInStore.Paid = paid;

            settings.NoAdPressed();
            // Restore runs after the purchase in both cases. With Paid false it must not grant
            // no-ads either.
            settings.RestorePurchasesButtonTapped();

            Assert.Equal(paid, GameManager.Instance.PurchaseManager.IsNoAdsPurchased());
            // The no-ads button stays interactable exactly while no-ads is not owned.
            Assert.Equal(!paid, settings.noAdsButton.interactable);
        }

        [Fact]
        public void LanguageButtonSwitchesToAnAvailableLanguage()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenSettings();
            // English and one German term are added after the menu is open, so the chalkboard
            // title must be relocalised when the language switches.
            LocalizationManager.AddLanguage("English");
            LocalizationManager.AddTerm("Deutsch", "Player Statistics", "Spielerstatistik");
            SettingsBlueprintMenuController settings = menu.settingsBlueprintMenuController;
            // The second LanguageButton child is taken as the German one, so the test depends on
            // that child order.
            LanguageButton german = settings.GetComponentsInChildren<LanguageButton>()[1];

            // A language that was never added is ignored, and English stays current.
            settings.ChangeLanguage("Klingon");
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
            // The button is driven through its onClick listeners, as a real tap would be.
            german.GetComponent<Button>().onClick.Invoke();

            Assert.Equal("Deutsch", LocalizationManager.CurrentLanguage);
            Assert.True(german.Selected && german.selectedImage.gameObject.activeSelf);
            Assert.Equal("Spielerstatistik", menu.playerStatsChalkBoard.playerStatisticsTitleText.text);
        }

        [Fact]
        public void OpeningTheBlueprintUnfoldsItAndScrollsToTheCurrentLanguage()
        {
            using var world = new TestWorld();
            // Every entry of Languages is added, so the scroll list has entries to position.
            foreach (string language in Languages)
                LocalizationManager.AddLanguage(language);
            SettingsBlueprintMenuController settings = OpenSettings().settingsBlueprintMenuController;
            // Deutsch is made current before the opening event, so the scroll must land on its
            // entry.
            LocalizationManager.CurrentLanguage = "Deutsch";
            // A single 1-second clip gives the opening a known length.
            settings.animator.currentClips = new[] { new AnimationClip { length = 1f } };

            settings.OpeningAnimationEvent();
            Engine.Run(0.45f);
            // At 0.45 s into the 1 s clip the canvas is about half scale (to one decimal), so the
            // unfold follows the clip's time and does not jump.
            Assert.Equal(0.5f, settings.canvas.localScale.x, 1);
            Engine.Run(0.5f);

            // By 0.95 s in all, the canvas is at full scale.
            Assert.Equal(1f, settings.canvas.localScale.x);
            // The list ends at horizontal position 0.5 to three places, which is where Deutsch
            // sits among Languages.
            Assert.Equal(0.5f, settings.languageScrollableList.GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
        }

        [Fact]
        public void PersonalDataChoiceIsAskedAgainFromSettings()
        {
            using var world = new TestWorld();
            SettingsBlueprintMenuController settings = OpenSettings().settingsBlueprintMenuController;

            settings.PersonalDataPressed();
            // The dialog pauses the game by setting timeScale to 0.
            Assert.Equal(0f, Time.timeScale);
            // Declining must store usePersonalData as false and set timeScale back to 1.
            Find<GDPRComplianceViewController>().NoButtonTapped();

            Assert.False(Data.PlayerData.usePersonalData);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CreditsOpenInTheFilingCabinet()
        {
            using var world = new TestWorld();
            // CREDITS gets an English text, so the label check sees a localised value.
            LocalizationManager.AddTerm("English", "CREDITS", "Credits");
            MainMenuScene menu = OpenSettled();
            CreditsFolderMenu credits = menu.settings.creditsFolderMenu;

            // The filing cabinet is tapped straight from the settled menu, without opening the
            // blueprint.
            Tap(menu.settings.filingCabinetTappableObject);
            // The folder's open bool is already set at the tap, before the engine runs.
            Assert.True(credits.animator.GetBool("open"));
            Assert.Equal("Credits", credits.creditsLabelText.text);
            Engine.Run(1f);
            // Staying on the credits for a second completes CREDIT_CHECK.
            Assert.Equal(100, NPBinding.GameServices.AchievementProgress["CREDIT_CHECK"]);

            Find<MainMenuViewController>().BackButtonTapped();
            // Back from the main menu view closes the folder by clearing open.
            Assert.False(credits.animator.GetBool("open"));
        }
    }
}
