/*
 * Tests the notification list and its new-count badge. OpenWithEvents writes three kinds of events
 * into the player data before the menu loads. The expected counts follow from that: a
 * double-incomes event with both gold and experience makes two event boxes, the backpack reward
 * one reward box, and the archived price event an old box. That gives three new notifications and
 * four boxes. A message raised through FirebaseMessaging adds one more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Firebase.Messaging;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Scenes;
using LORRETEC.Ui.View.Menu.Notifications;
using static LORRETEC.Tests.Menu.MenuScenes;

namespace LORRETEC.Tests.Menu
{
    public class NotificationMenuTests
    {
        /// <summary>Double gold and experience (two boxes), a backpack reward and an outdated price event.</summary>
        private static MainMenuScene OpenWithEvents()
        {
            return OpenSettled(data =>
            {
                GameplayEventsHolder events = data.PlayerData.gameplayEvents;
                events.doubleIncomes = new DoubleIncomesGameplayEvent
                {
                    status = GameplayEventStatusType.Active, expirationTime = DateTime.UtcNow.AddDays(1), doubleGold = true, doubleExperience = true
                };
                events.backpackRewards.Add(new BackpackRewardGameplayEvent { status = GameplayEventStatusType.Active, backpackGold = 50, xp = 20 });
                // Archiving puts the price event under the old section, so it is not counted in
                // the badge's 3.
                events.ArchiveGameplayEvent(new GravestonePriceGameplayEvent { status = GameplayEventStatusType.Active, overrideGeneric = true, genericPrice = 5 });
            });
        }

        private static List<BaseNotificationBox> Boxes(NotificationMenuController menu) =>
            menu.scrollRect.content.GetComponentsInChildren<BaseNotificationBox>().ToList();

        [Fact]
        public void BoxesShowTheEventsAndABackpackRewardIsClaimed()
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenWithEvents();
            NotificationMenuController notifications = menu.notificationMenuController;
            Assert.Equal("3", notifications.newNotificationCountText.text);
            Assert.True(notifications.animator.GetBool("new"));

            Tap(menu.settings.notificationTappableObject);
            List<BaseNotificationBox> boxes = Boxes(notifications);
            // The reward box comes first, then the two double-income boxes and the archived event.
            Assert.Equal(new[] { "RewardNotificationBox", "EventNotificationBox", "EventNotificationBox", "EventNotificationBox" }, boxes.Select(b => b.GetType().Name));
            var doubleBoxes = boxes.OfType<EventNotificationBox>().Take(2).Select(b => b.doubleRewardBoxView).ToList();
            // The first event box shows the double gold part and the second the double experience
            // part.
            Assert.True(doubleBoxes[0].doubleCoinContainer.activeSelf && doubleBoxes[1].doubleExpContainer.activeSelf);
            Assert.True(notifications.oldSectionTitleText.gameObject.activeSelf);

            ((RewardNotificationBox)boxes[0]).ClaimButtonTapped();
            // Claiming adds 50 gold and 20 experience to the empty backpack and player, and
            // removes the reward from the data. The badge drops to "2", and the chalkboard total
            // shows the new 20.
            Engine.Step(Frame);

            Assert.Equal((50, 20f), (Data.PlayerData.playerBackpack.gold, Data.PlayerData.currentExperience));
            Assert.Empty(Data.PlayerData.gameplayEvents.backpackRewards);
            Assert.Equal("2", notifications.newNotificationCountText.text);
            Assert.Equal("20", menu.playerStatsChalkBoard.totalExpCountText.text);
            // The claimed box stays listed, shown with its inactive background.
            RewardNotificationBox claimed = Boxes(notifications).OfType<RewardNotificationBox>().Single();
            Assert.True(claimed.inactiveBoxBackground.activeSelf);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PushedEventRefreshesTheBadgeAndAnOpenList(bool open)
        {
            using var world = new TestWorld();
            MainMenuScene menu = OpenWithEvents();
            // Messaging is waited for first, so the pushed message arrives after the game has
            // subscribed to its topic.
            WaitForMessaging();
            if (open)
                Tap(menu.settings.notificationTappableObject);

            // The message carries an event type "backpackReward" and a "health" value of 2.
            FirebaseMessaging.RaiseMessageReceived(new Dictionary<string, string> { ["event"] = "backpackReward", ["health"] = "2" });
            Engine.Step(Frame);

            Assert.Equal("4", menu.notificationMenuController.newNotificationCountText.text);
            Assert.Equal(open ? 5 : 0, Boxes(menu.notificationMenuController).Count);
        }
    }
}
