/*
 * Tests the popups reached from the main menu: the backpack inventory, and the rate and share
 * buttons of the campaign-complete screen. The backpack opens by tapping its room object. The
 * campaign-complete view is pushed as a modal through GameManager's NavigationManager, with
 * SetControllerData called by hand. Assertions read UI text, animator flags, the saved player data
 * and the lists NPBinding keeps of opened store links and shown share sheets.
 */
using UnityEngine;
using Xunit;
using VoxelBusters.NativePlugins;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.Controllers.Game;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class MenuPopupTests
    {
        [Fact]
        public void InventoryShowsTheBackpackAndClosesBackToTheRoom()
        {
            using var world = new TestWorld();
            // The backpack view is expected to show these values as the texts "75" and "2".
            MainMenuScene menu = OpenSettled(data =>
            {
                data.PlayerData.playerBackpack.gold = 75;
                data.PlayerData.playerBackpack.healthPacksCount = 2;
            });

            Tap(menu.settings.inventoryTappableObject);
            // Opening the backpack hides the settings object at once, before any frame runs.
            Assert.False(menu.settings.settingsTappableObject.gameObject.activeSelf);
            Engine.Step(Frame);
            var backpack = Find<PlayerBackpackViewController>();
            Assert.Equal(("75", "2"), (backpack.goldAmountText.text, backpack.healthAmountText.text));
            // Both use buttons are expected to be hidden when the backpack is opened from the
            // menu.
            Assert.False(backpack.useGoldActiveButton.gameObject.activeSelf || backpack.useHealthActiveButton.gameObject.activeSelf);

            backpack.CloseButtonTapped();
            Assert.False(backpack.animator.GetBool(PlayerBackpackViewController.K_OPEN));
            // Closing only clears the open flag; the view goes away on the animator's close event.
            // The animator here has no clip to raise that event, so the test calls OnCloseEvent
            // itself.
            backpack.animator.GetComponent<PlayerBackpackAnimationEvent>().OnCloseEvent();
            Engine.Step(Frame);

            // One frame later the backpack controller is gone and the room's settings object is
            // active again.
            Assert.Null(Find<PlayerBackpackViewController>());
            Assert.True(menu.settings.settingsTappableObject.gameObject.activeSelf);
        }

        private static CampaignCompleteViewController ShowCampaignComplete()
        {
            OpenSettled();
            // The view is opened the way a finished campaign would open it, as a modal navigation
            // item. SetControllerData then receives that item, null and 1000.
            NavigationItem item = GameManager.Instance.NavigationManager.Navigate(CampaignCompleteViewController.ResourcePath, NavigationType.Modal);
            var controller = item.gameObject.GetComponent<CampaignCompleteViewController>();
            controller.SetControllerData(item, null, 1000);
            return controller;
        }

        [Fact]
        public void RateBonusIsGivenOnceThenRatingOpensTheStore()
        {
            using var world = new TestWorld();
            CampaignCompleteViewController complete = ShowCampaignComplete();

            complete.RateButtonTapped();
            // Answering No grants nothing: experience stays 0.
            Find<RateMenuViewController>().NoButtonTapped();
            Engine.Step(Frame);
            Assert.Equal(0, Data.PlayerData.currentExperience);
            // The second tap's Yes is expected to grant the one bonus and open the store. The
            // third tap then goes straight to the store without the rate menu, so two store links
            // are opened and experience ends at 23.
            complete.RateButtonTapped();
            Find<RateMenuViewController>().YesButtonTapped();
            Engine.Step(Frame);
            complete.RateButtonTapped();

            Assert.Null(Find<RateMenuViewController>());
            Assert.Equal(23, Data.PlayerData.currentExperience);
            Assert.True(Data.PlayerData.rateUsBonusReceived);
            Assert.Equal(2, NPBinding.Utility.OpenedStoreLinks.Count);
        }

        [Fact]
        public void ShareShowsTheSheetWithAScreenshot()
        {
            using var world = new TestWorld();
            CampaignCompleteViewController complete = ShowCampaignComplete();

            complete.ShareButtonTapped();
            // Each tap shows its own sheet, and the first one carries a screenshot.
            complete.ShareButtonTapped();

            Assert.Equal(2, NPBinding.Sharing.ShownSheets.Count);
            Assert.True(NPBinding.Sharing.ShownSheets[0].HasScreenShot);
        }
    }
}
