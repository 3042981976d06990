/*
 * Feeds push messages through FirebaseMessaging.RaiseMessageReceived and checks how
 * PushNotificationManager turns them into gameplay events held in PlayerData.gameplayEvents. A
 * message names its kind under the event key and carries that kind's settings. A valid one becomes
 * an active event, raises GameEventReceived and is saved, while a message that does not parse
 * leaves everything unchanged. The later tests build events directly, without a world, to check
 * each kind's rules: archiving, the outdated list limit, doubled incomes, sale prices, gold
 * gravestone spawning and gravestone prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using Firebase.Messaging;
using UnityEngine;
using Xunit;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Model;

namespace LORRETEC.Tests.Core
{
    public class GameplayEventsTests
    {
        /// <summary>
        /// A far-off expiration keeps timed events active during a test, and its trailing semicolon
        /// lets more pairs be appended directly. Send splits on ';' and then on '=', so a value may
        /// not contain '=' and a repeated key makes ToDictionary throw; an empty string gives an
        /// empty message.
        /// </summary>
        private const string Expiry = "expirationTime=2099-01-31T18:00:00Z;";

        /// <summary>"key=value;key=value" as a message's data.</summary>
        private static void Send(string data) =>
            FirebaseMessaging.RaiseMessageReceived(data.Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]));

        /// <summary>
        /// Maps every value of the enum to whether it was named, which is the shape the sale
        /// event's tower and item tables take.
        /// </summary>
        private static Dictionary<T, bool> OnSale<T>(params T[] items) where T : struct, Enum =>
            Enum.GetValues<T>().ToDictionary(t => t, t => items.Contains(t));

        [Fact]
        public void TokenAndEventMessagesAreKeptAndTheEventActivated()
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            PlayerData data = game.DataManager.PlayerData;
            int received = 0;
            game.PushNotificationManager.GameEventReceived += () => received++;

            // The token arrives before the event and is saved with the player data, as the reload
            // from PlayerPrefs below shows.
            FirebaseMessaging.RaiseTokenReceived("token-1");
            Send("event=doubleIncomes;" + Expiry + "doubleGold=true");

            Assert.Equal(1, received);
            Assert.True(data.gameplayEvents.doubleIncomes.IsActive);
            Assert.Equal(new DateTime(2099, 1, 31, 18, 0, 0, DateTimeKind.Utc), data.gameplayEvents.doubleIncomes.expirationTime);
            // Only doubleGold was sent, so a gold income of 10 comes back as 20.
            Assert.Equal(20, data.gameplayEvents.doubleIncomes.GetGoldIncome(10));
            Assert.Contains("event=doubleIncomes", data.lastNotificationInfo);
            // Reading the stored JSON back shows the token and the event's settings were written
            // to PlayerPrefs, not only kept in memory.
            PlayerData saved = JsonSerializer.Deserialize<PlayerData>(PlayerPrefs.GetString(PlayerData.PLAYER_DATA_KEY));
            Assert.Equal("token-1", saved.notificationRegistrationToken);
            Assert.True(saved.gameplayEvents.doubleIncomes.doubleGold);
        }

        [Theory]
        [InlineData("event=backpackReward;gold=5;xp=3")]
        [InlineData("event=itemsSale;" + Expiry + "value=0.25;towers=Pencil,Laser;items=all")]
        [InlineData("event=goldGravestone;" + Expiry + "gold=10;levels=1,3;number=2;roundAfter=2")]
        [InlineData("event=gravestonePrice;" + Expiry + "genericPrice=7")]
        public void EachEventKindTakesEffectFromItsMessage(string message)
        {
            using var world = new TestWorld();
            GameplayEventsHolder events = CoreGame.Start().DataManager.PlayerData.gameplayEvents;

            Send(message);

            // Each message adds exactly one event, and the switch checks the effect of that kind's
            // settings.
            BaseGameplayEvent added = Assert.Single(events.GetAllEvents());
            Assert.True(added.IsActive);
            switch (added)
            {
                case BackpackRewardGameplayEvent reward:
                    // Health was not sent and stays 0, and a backpack reward needs no expiration
                    // to be active.
                    Assert.Equal((5, 0, 3), (reward.backpackGold, reward.backpackHealth, reward.xp));
                    break;
                case DefenseItemsSaleGameplayEvent sale:
                    Assert.Same(sale, events.itemsSale);
                    // With value 0.25 taken as a fraction, the listed Laser drops from 100 to 75,
                    // the unlisted Soda stays at 100, and items=all takes Mud from 40 to 30.
                    Assert.Equal((75, 100, 30), (sale.GetShopItemPrice(TowerType.Laser, 100), sale.GetShopItemPrice(TowerType.Soda, 100), sale.GetShopItemPrice(PowerItemId.Mud, 40)));
                    break;
                case GoldGravestoneGameplayEvent gold:
                    Assert.Same(gold, events.goldGravestone);
                    // Level 3 is listed and round 3 comes after roundAfter 2, so a gold gravestone
                    // may spawn; level 2 is not listed, so it may not.
                    Assert.True(gold.CanSpawnGoldGravestone(3, 3, 1, 0, 10, 0));
                    Assert.False(gold.CanSpawnGoldGravestone(2, 3, 1, 0, 10, 0));
                    break;
                case GravestonePriceGameplayEvent price:
                    Assert.Same(price, events.gravestonePrice);
                    // Only the generic price was sent, so it becomes 7 and the character price
                    // keeps the 20 passed in.
                    Assert.Equal((7, 20), (price.GetGravestonePrice(true, 20), price.GetGravestonePrice(false, 20)));
                    break;
            }
        }

        [Fact]
        public void ANewTimedEventArchivesTheActiveOneOfItsKind()
        {
            using var world = new TestWorld();
            GameplayEventsHolder events = CoreGame.Start().DataManager.PlayerData.gameplayEvents;

            Send("event=doubleIncomes;" + Expiry + "doubleGold=true");
            DoubleIncomesGameplayEvent first = events.doubleIncomes;
            // A second doubleIncomes replaces the first, which is marked Outdated and moved to
            // outdatedEvents.
            Send("event=doubleIncomes;" + Expiry + "doubleExperience=true");

            Assert.Equal(GameplayEventStatusType.Outdated, first.status);
            Assert.Same(first, Assert.Single(events.outdatedEvents));
            Assert.True(events.doubleIncomes.IsActive);
            // The new event doubles only experience, so gold 10 stays 10 and experience 3 becomes
            // 6.
            Assert.Equal((10, 6f), (events.doubleIncomes.GetGoldIncome(10), events.doubleIncomes.GetExpIncome(3f)));
        }

        /// <summary>
        /// Each case breaks one rule: empty data, an unknown kind, or an expiration that is past,
        /// unreadable or missing. Others have no doubling flag on or a flag that is not a boolean.
        /// The rest have unusable sale settings, gold gravestone settings that are incomplete,
        /// malformed or zero, a negative price, or a backpack reward that is zero or negative.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("event=unknown;" + Expiry)]
        [InlineData("event=doubleIncomes;expirationTime=2001-01-01T00:00:00Z;doubleGold=true")]
        [InlineData("event=doubleIncomes;expirationTime=soon;doubleGold=true")]
        [InlineData("event=doubleIncomes;doubleGold=true")]
        [InlineData("event=doubleIncomes;" + Expiry + "doubleGold=false")]
        [InlineData("event=doubleIncomes;" + Expiry + "doubleGold=yes")]
        [InlineData("event=itemsSale;" + Expiry + "value=1.5;towers=all")]
        [InlineData("event=itemsSale;" + Expiry + "value=10;valueType=Value")]
        [InlineData("event=itemsSale;" + Expiry + "value=0.2;towers=Pencil,Rocket")]
        [InlineData("event=itemsSale;" + Expiry + "value=0.2;valueType=2;towers=all")]
        [InlineData("event=goldGravestone;" + Expiry + "gold=10")]
        [InlineData("event=goldGravestone;" + Expiry + "gold=10;levels=1,x")]
        [InlineData("event=goldGravestone;" + Expiry + "gold=10;levels=1;numberPerRound=0")]
        [InlineData("event=goldGravestone;" + Expiry + "gold=10;levels=1;number=2")]
        [InlineData("event=gravestonePrice;" + Expiry)]
        [InlineData("event=gravestonePrice;" + Expiry + "genericPrice=-1")]
        [InlineData("event=backpackReward;gold=0")]
        [InlineData("event=backpackReward;gold=5;xp=-1")]
        public void AMessageThatDoesNotParseChangesNothing(string message)
        {
            using var world = new TestWorld();
            GameManager game = CoreGame.Start();
            PlayerData data = game.DataManager.PlayerData;
            bool received = false;
            game.PushNotificationManager.GameEventReceived += () => received = true;

            Send(message);

            // A rejected message raises no event, adds none and does not store
            // lastNotificationInfo, so that field is written only once parsing succeeds.
            Assert.False(received);
            Assert.Empty(data.gameplayEvents.GetAllEvents());
            Assert.Null(data.lastNotificationInfo);
        }

        [Fact]
        public void SetSubscriptionLeavesAndJoinsTheTopic()
        {
            using var world = new TestWorld();
            PushNotificationManager push = CoreGame.Start().PushNotificationManager;

            // Leaving the topic empties the subscription list, and joining again lists the push
            // topic exactly once.
            push.SetSubscription(false);
            Assert.Empty(FirebaseMessaging.SubscribedTopics);
            push.SetSubscription(true);
            Assert.Equal(new[] { CoreGame.PushTopic }, FirebaseMessaging.SubscribedTopics);
        }

        [Fact]
        public void CheckAllEventsArchivesTheExpiredAndListsNewestFirst()
        {
            using var world = new TestWorld();
            GameplayEventsHolder events = CoreGame.Start().DataManager.PlayerData.gameplayEvents;
            // Two backpack rewards, an expired doubleIncomes and a gravestonePrice valid for one
            // more day are set by hand before the check.
            events.backpackRewards.Add(new BackpackRewardGameplayEvent { status = GameplayEventStatusType.Active, backpackGold = 1 });
            events.backpackRewards.Add(new BackpackRewardGameplayEvent { status = GameplayEventStatusType.Active, backpackGold = 2 });
            events.doubleIncomes = new DoubleIncomesGameplayEvent { status = GameplayEventStatusType.Active, expirationTime = DateTime.UtcNow.AddMinutes(-1) };
            events.gravestonePrice = new GravestonePriceGameplayEvent { status = GameplayEventStatusType.Active, expirationTime = DateTime.UtcNow.AddDays(1) };

            // CheckAllEvents marks only the expired doubleIncomes Outdated and leaves the others
            // active.
            events.CheckAllEvents();

            Assert.Equal(GameplayEventStatusType.Outdated, events.doubleIncomes.status);
            Assert.True(events.gravestonePrice.IsActive);
            // The list puts the backpack rewards newest first, then the still active timed event,
            // then the one just outdated.
            Assert.Equal(new BaseGameplayEvent[] { events.backpackRewards[1], events.backpackRewards[0], events.gravestonePrice, events.doubleIncomes },
                events.GetAllEvents());
        }

        [Fact]
        public void AtMostEightOutdatedEventsAreKeptAndOnlyActiveOnesAreArchived()
        {
            var events = new GameplayEventsHolder();
            // Ten active events are archived one by one; the holder keeps only the last eight and
            // drops the two oldest.
            var archived = Enumerable.Range(0, 10).Select(i => new DoubleIncomesGameplayEvent { status = GameplayEventStatusType.Active }).ToList();
            archived.ForEach(events.ArchiveGameplayEvent);
            // A fresh event is not active, and archived[9] is already outdated, so neither is
            // added to the archive.
            events.ArchiveGameplayEvent(new GravestonePriceGameplayEvent());
            events.ArchiveGameplayEvent(archived[9]);

            Assert.Equal(archived.Skip(2), events.outdatedEvents);

            // Clear empties the archive and leaves a Dummy doubleIncomes in the slot.
            events.Clear();
            Assert.Empty(events.outdatedEvents);
            Assert.Equal(GameplayEventStatusType.Dummy, events.doubleIncomes.status);
        }

        [Theory]
        [InlineData(true, true, false, 20, 3f)]
        [InlineData(true, false, true, 10, 6f)]
        [InlineData(false, true, true, 10, 3f)]
        public void DoubleIncomesDoubleOnlyWhatIsOnWhileActive(bool active, bool gold, bool experience, int goldIncome, float expIncome)
        {
            // Each row changes the status and the two flags: only an active event doubles, and
            // only the income whose flag is on.
            var doubleIncomes = new DoubleIncomesGameplayEvent
            {
                status = active ? GameplayEventStatusType.Active : GameplayEventStatusType.Outdated,
                doubleGold = gold,
                doubleExperience = experience
            };

            Assert.Equal(goldIncome, doubleIncomes.GetGoldIncome(10));
            Assert.Equal(expIncome, doubleIncomes.GetExpIncome(3f));
        }

        /// <summary>
        /// valueType 0 takes value as a fraction: 0.25 off 100 leaves 75, and 0.333 off 10 leaves
        /// 7. valueType 1 subtracts value: 30 from 100 leaves 70, and 150 stops at 0. An unlisted
        /// Tack or an inactive sale keeps the full price.
        /// </summary>
        [Theory]
        [InlineData(true, 0, 0.25f, TowerType.Pencil, 100, 75)]
        [InlineData(true, 0, 0.333f, TowerType.Pencil, 10, 7)]
        [InlineData(true, 1, 30f, TowerType.Pencil, 100, 70)]
        [InlineData(true, 1, 150f, TowerType.Pencil, 100, 0)]
        [InlineData(true, 0, 0.5f, TowerType.Tack, 100, 100)]
        [InlineData(false, 0, 0.5f, TowerType.Pencil, 100, 100)]
        public void SalePricesComeOffByPercentOrByValue(bool active, int valueType, float value, TowerType tower, int price, int expected)
        {
            var sale = new DefenseItemsSaleGameplayEvent
            {
                status = active ? GameplayEventStatusType.Active : GameplayEventStatusType.Outdated,
                value = value,
                valueType = (DefenseItemsSaleGameplayEvent.SaleValueOffType)valueType,
                saleTowers = OnSale(TowerType.Pencil),
                saleItems = OnSale(PowerItemId.Glue)
            };

            Assert.Equal(expected, sale.GetShopItemPrice(tower, price));
            // The same price is expected for a power item, with Glue listed and Mud not, so the
            // item table follows the same rule as the tower table.
            Assert.Equal(expected, sale.GetShopItemPrice(tower == TowerType.Pencil ? PowerItemId.Glue : PowerItemId.Mud, price));
        }

        /// <summary>
        /// Columns are active, level, round, roundBefore, a single allowed round, numberPerRound,
        /// already spawned, spawned this wave and killed out of 10. Level 3 round 6 spawns; an
        /// inactive event, level 2, or spawned reaching number 2 does not. Round 5 is refused
        /// alone, allowed with roundBefore 6 and refused with roundBefore 5. Round 9 passes when it
        /// is the only allowed round.
        /// </summary>
        [Theory]
        [InlineData(true, 3, 6, -1, -1, -1, 1, 0, 0, true)]
        [InlineData(false, 3, 6, -1, -1, -1, 1, 0, 0, false)]
        [InlineData(true, 2, 6, -1, -1, -1, 1, 0, 0, false)]
        [InlineData(true, 3, 5, -1, -1, -1, 1, 0, 0, false)]
        [InlineData(true, 3, 5, 6, -1, -1, 1, 0, 0, true)]
        [InlineData(true, 3, 5, 5, -1, -1, 1, 0, 0, false)]
        [InlineData(true, 3, 9, -1, 9, -1, 1, 0, 0, true)]
        [InlineData(true, 3, 6, -1, -1, -1, 2, 0, 0, false)]
        [InlineData(true, 3, 6, -1, -1, 2, 0, 0, 0, false)]
        [InlineData(true, 3, 6, -1, -1, 2, 0, 0, 5, true)]
        [InlineData(true, 3, 6, -1, -1, 2, 0, 1, 5, false)]
        [InlineData(true, 3, 6, -1, -1, 2, 0, 1, 10, true)]
        public void GoldGravestonesSpawnOnlyOnTheirLevelsRoundsAndWithinTheirNumber(bool active, int level, int round,
            int roundBefore, int onlyRound, int numberPerRound, int spawned, int spawnedInWave, int killedOfTen, bool expected)
        {
            // Levels 1 and 3, number 2, probability 1 and roundAfter 5 stay fixed. With
            // numberPerRound 2, none spawns at 0 of 10 killed and one may at 5, while a second in
            // the same wave needs all 10 killed.
            var gold = new GoldGravestoneGameplayEvent
            {
                status = active ? GameplayEventStatusType.Active : GameplayEventStatusType.Outdated,
                gold = 10,
                levels = new[] { 1, 3 },
                number = 2,
                probability = 1f,
                numberPerRound = numberPerRound,
                roundAfter = 5,
                roundBefore = roundBefore,
                rounds = onlyRound < 0 ? null : new[] { onlyRound }
            };

            Assert.Equal(expected, gold.CanSpawnGoldGravestone(level, round, spawned, spawnedInWave, 10, killedOfTen));
        }

        [Theory]
        [InlineData(true, true, false, 5, 20)]
        [InlineData(true, false, true, 20, 9)]
        [InlineData(false, true, true, 20, 20)]
        public void GravestonePriceOverridesOnlyTheKindsItNames(bool active, bool generic, bool character, int genericPrice, int characterPrice)
        {
            // Each override replaces only its own kind's price, generic to 5 or character to 9.
            // The other price, and every price of an inactive event, keep the 20 passed in.
            var price = new GravestonePriceGameplayEvent
            {
                status = active ? GameplayEventStatusType.Active : GameplayEventStatusType.Outdated,
                overrideGeneric = generic,
                genericPrice = 5,
                overrideCharacter = character,
                characterPrice = 9
            };

            Assert.Equal((genericPrice, characterPrice), (price.GetGravestonePrice(true, 20), price.GetGravestonePrice(false, 20)));
        }
    }
}
