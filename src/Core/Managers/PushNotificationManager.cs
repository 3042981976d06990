/*
 * Receives push notifications through Firebase Messaging. The registration token and the last
 * gameplay-event message are kept in PlayerData (the debug screen shows them). A message's data
 * becomes one active gameplay event in PlayerData.gameplayEvents; a message whose data does not
 * parse changes nothing. The player's notifications setting subscribes to or leaves the topic.
 *
 * Message data (keys and values are strings):
 *   event            backpackReward | doubleIncomes | itemsSale | goldGravestone | gravestonePrice
 *   expirationTime   all but backpackReward: UTC date and time, e.g. 2030-01-31T18:00:00Z, in the future
 *   backpackReward   gold, health, xp (whole numbers, at least one above zero)
 *   doubleIncomes    doubleExperience, doubleGold (true/false, at least one true)
 *   itemsSale        value (Percent: the part taken off, 0.25 = 25 %; Value: coins), valueType
 *                    (Percent, the default, or Value), towers and items (comma-separated TowerType and
 *                    PowerItemId names, or "all"; at least one on sale)
 *   goldGravestone   gold, levels (comma-separated), number or numberPerRound, and at least one of
 *                    roundAfter, roundBefore, rounds (comma-separated) required: the golden grave comes
 *                    only in the rounds these allow; probability optional
 *   gravestonePrice  genericPrice and/or characterPrice
 * A new timed event replaces the one of its kind, which is archived if it was still active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Firebase.Messaging;
using UnityEngine;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Model;

namespace LORRETEC.Core.Managers
{
    /// <summary>
    /// Parsing is static and keeps no state between messages; only the two Firebase handlers touch
    /// player data, and each saves it at once through DataManager.
    /// </summary>
    public class PushNotificationManager : MonoBehaviour
    {
        /// <summary>
        /// The one topic SetSubscription joins or leaves, chosen by the player's notifications
        /// flag.
        /// </summary>
        private const string TOPIC = "gameplay_events";
        /// <summary>
        /// Matched against the whole trimmed list text, ignoring case, so "ALL" or "All" also puts
        /// every value on sale.
        /// </summary>
        private const string ALL = "all";

        /// <summary>
        /// Raised after a message added a gameplay event.
        /// </summary>
        public event Action GameEventReceived;

        /// <summary>
        /// Looked up through GameManager.Instance on every access, so the handlers below need the
        /// GameManager alive and its player data loaded when Firebase raises them.
        /// </summary>
        private DataManager DataManager => GameManager.Instance.DataManager;
        private PlayerData PlayerData => DataManager.PlayerData;

        /// <summary>
        /// Reads PlayerData.notifications, so it must run after the player data is loaded; each
        /// call also reapplies that stored setting to the topic.
        /// </summary>
        public void InitializeFirebaseMessaging()
        {
            // Removing first keeps a second call from doubling the handlers.
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;

            SetSubscription(PlayerData.notifications);
        }

        /// <summary>
        /// Starts the topic change and returns without waiting for it; nothing here looks at the
        /// outcome.
        /// </summary>
        public void SetSubscription(bool subscribed)
        {
            Debug.Log("PushNotificationManager.SetSubscription: " + subscribed);
            if (subscribed)
            {
                FirebaseMessaging.SubscribeAsync(TOPIC);
            }
            else
            {
                FirebaseMessaging.UnsubscribeAsync(TOPIC);
            }
        }

        /// <summary>
        /// The Firebase events are static, so the handlers are removed here so that a destroyed
        /// component is no longer called.
        /// </summary>
        private void OnDestroy()
        {
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
        }

        /// <summary>
        /// The token is written and saved straight away, so it survives even if no message ever
        /// arrives.
        /// </summary>
        private void OnTokenReceived(object sender, TokenReceivedEventArgs e)
        {
            Debug.Log("PushNotificationManager: registration token " + e.Token);
            PlayerData.notificationRegistrationToken = e.Token;
            DataManager.SavePlayerData();
        }

        /// <summary>
        /// The whole data is logged before parsing, so rejected messages still show in the log;
        /// only accepted ones are kept as the last notification.
        /// </summary>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            IDictionary<string, string> data = e.Message.Data;
            // For data {event=doubleIncomes, doubleGold=true} this gives
            // "event=doubleIncomes\ndoubleGold=true", in the dictionary's enumeration order.
            string info = string.Join("\n", data.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("PushNotificationManager: message received\n" + info);

            NotificationDataParserResult<BaseGameplayEvent> result = ParseGameplayEvent(data);
            if (!result.parsed)
            {
                Debug.Log("PushNotificationManager: the message holds no gameplay event");
                return;
            }

            // The event is stored and saved before GameEventReceived fires, so listeners read the
            // saved state.
            AddGameplayEvent(result.data);
            PlayerData.lastNotificationInfo = info;
            PlayerData.lastNotificationDateTime = DateTime.UtcNow;
            DataManager.SavePlayerData();

            GameEventReceived?.Invoke();
        }

        /// <summary>
        /// Status is set to Active before storing. Backpack rewards pile up in a list; every other
        /// kind has one slot, whose old event goes to ArchiveGameplayEvent before it is replaced. A
        /// subtype not listed in the switch is marked Active but not stored.
        /// </summary>
        private void AddGameplayEvent(BaseGameplayEvent gameplayEvent)
        {
            GameplayEventsHolder events = PlayerData.gameplayEvents;
            gameplayEvent.status = GameplayEventStatusType.Active;

            switch (gameplayEvent)
            {
                case BackpackRewardGameplayEvent backpackReward:
                    events.backpackRewards.Add(backpackReward);
                    break;
                case DoubleIncomesGameplayEvent doubleIncomes:
                    events.ArchiveGameplayEvent(events.doubleIncomes);
                    events.doubleIncomes = doubleIncomes;
                    break;
                case DefenseItemsSaleGameplayEvent itemsSale:
                    events.ArchiveGameplayEvent(events.itemsSale);
                    events.itemsSale = itemsSale;
                    break;
                case GoldGravestoneGameplayEvent goldGravestone:
                    events.ArchiveGameplayEvent(events.goldGravestone);
                    events.goldGravestone = goldGravestone;
                    break;
                case GravestonePriceGameplayEvent gravestonePrice:
                    events.ArchiveGameplayEvent(events.gravestonePrice);
                    events.gravestonePrice = gravestonePrice;
                    break;
            }
        }

        #region Parsing

        /// <summary>
        /// The event name is lowercased with the invariant culture, so "DoubleIncomes" and
        /// "doubleincomes" both match; a missing or unknown name leaves the event null. A message
        /// counts only when the builder returned an event and the reader saw no failed value, so a
        /// present but unreadable optional value rejects it too.
        /// </summary>
        private static NotificationDataParserResult<BaseGameplayEvent> ParseGameplayEvent(IDictionary<string, string> data)
        {
            var reader = new DataReader(data);
            // TryParseText always succeeds, so this fails only when the key is missing or blank.
            string eventName = reader.Required<string>("event", TryParseText);

            BaseGameplayEvent gameplayEvent = null;
            switch (eventName?.ToLowerInvariant())
            {
                case "backpackreward":
                    gameplayEvent = ReadBackpackReward(reader);
                    break;
                case "doubleincomes":
                    gameplayEvent = ReadDoubleIncomes(reader);
                    break;
                case "itemssale":
                    gameplayEvent = ReadItemsSale(reader);
                    break;
                case "goldgravestone":
                    gameplayEvent = ReadGoldGravestone(reader);
                    break;
                case "gravestoneprice":
                    gameplayEvent = ReadGravestonePrice(reader);
                    break;
            }

            return new NotificationDataParserResult<BaseGameplayEvent>()
            {
                parsed = gameplayEvent != null && reader.AllParsed,
                data = gameplayEvent
            };
        }

        /// <summary>
        /// Example: gold=50, xp=-1 gives rewards true but negative true, so null; gold=50 alone
        /// gives a 50 gold reward with health and xp 0.
        /// </summary>
        private static BackpackRewardGameplayEvent ReadBackpackReward(DataReader reader)
        {
            var reward = new BackpackRewardGameplayEvent()
            {
                backpackGold = reader.Optional<int>("gold", TryParseInt, 0),
                backpackHealth = reader.Optional<int>("health", TryParseInt, 0),
                xp = reader.Optional<int>("xp", TryParseInt, 0)
            };
            bool rewards = reward.backpackGold > 0 || reward.backpackHealth > 0 || reward.xp > 0;
            bool negative = reward.backpackGold < 0 || reward.backpackHealth < 0 || reward.xp < 0;
            return rewards && !negative ? reward : null;
        }

        /// <summary>
        /// A missing or past expirationTime still returns an event with a default time, but it
        /// clears AllParsed, so ParseGameplayEvent rejects the message.
        /// </summary>
        private static DoubleIncomesGameplayEvent ReadDoubleIncomes(DataReader reader)
        {
            var doubleIncomes = new DoubleIncomesGameplayEvent()
            {
                expirationTime = reader.Required<DateTime>("expirationTime", TryParseFutureUtc),
                doubleExperience = reader.Optional<bool>("doubleExperience", TryParseBool, false),
                doubleGold = reader.Optional<bool>("doubleGold", TryParseBool, false)
            };
            return doubleIncomes.doubleExperience || doubleIncomes.doubleGold ? doubleIncomes : null;
        }

        /// <summary>
        /// Example: value=0.25 with no valueType is a 25 % sale; value=25 with Percent is refused
        /// as above 1; value=25 with valueType=Value takes 25 coins off.
        /// </summary>
        private static DefenseItemsSaleGameplayEvent ReadItemsSale(DataReader reader)
        {
            var itemsSale = new DefenseItemsSaleGameplayEvent()
            {
                expirationTime = reader.Required<DateTime>("expirationTime", TryParseFutureUtc),
                value = reader.Required<float>("value", TryParseFloat),
                valueType = reader.Optional<DefenseItemsSaleGameplayEvent.SaleValueOffType>("valueType", TryParseEnum, DefenseItemsSaleGameplayEvent.SaleValueOffType.Percent),
                saleTowers = reader.Optional<Dictionary<TowerType, bool>>("towers", TryParseSaleList, SaleList<TowerType>(false)),
                saleItems = reader.Optional<Dictionary<PowerItemId, bool>>("items", TryParseSaleList, SaleList<PowerItemId>(false))
            };

            // A zero or negative value is refused for both types; the upper bound of 1 applies
            // only to Percent.
            bool validValue = itemsSale.value > 0
                && (itemsSale.valueType != DefenseItemsSaleGameplayEvent.SaleValueOffType.Percent || itemsSale.value <= 1);
            // A list that did not parse is left null, so it is read only when every value parsed.
            bool onSale = reader.AllParsed && (itemsSale.IsAnyTowerOnSale() || itemsSale.IsAnyItemOnSale());
            return validValue && onSale ? itemsSale : null;
        }

        /// <summary>
        /// number defaults to 0 and numberPerRound to RESTRICTION_DISABLED, so at least one of them
        /// must be given above zero. Example: gold=100, levels=1,2, number=3, roundAfter=5 is
        /// accepted.
        /// </summary>
        private static GoldGravestoneGameplayEvent ReadGoldGravestone(DataReader reader)
        {
            var goldGravestone = new GoldGravestoneGameplayEvent()
            {
                expirationTime = reader.Required<DateTime>("expirationTime", TryParseFutureUtc),
                gold = reader.Required<int>("gold", TryParseInt),
                levels = reader.Required<int[]>("levels", TryParseIntList),
                number = reader.Optional<int>("number", TryParseInt, 0),
                probability = reader.Optional<float>("probability", TryParseFloat, 1f),
                numberPerRound = reader.Optional<int>("numberPerRound", TryParseInt, GoldGravestoneGameplayEvent.RESTRICTION_DISABLED),
                roundAfter = reader.Optional<int>("roundAfter", TryParseInt, GoldGravestoneGameplayEvent.RESTRICTION_DISABLED),
                roundBefore = reader.Optional<int>("roundBefore", TryParseInt, GoldGravestoneGameplayEvent.RESTRICTION_DISABLED),
                rounds = reader.Optional<int[]>("rounds", TryParseIntList, null)
            };
            bool limited = goldGravestone.number > 0 || goldGravestone.numberPerRound > 0;
            // Any one of the three round limits is enough; rounds stays null when absent.
            bool inRounds = goldGravestone.roundAfter != GoldGravestoneGameplayEvent.RESTRICTION_DISABLED
                || goldGravestone.roundBefore != GoldGravestoneGameplayEvent.RESTRICTION_DISABLED || goldGravestone.rounds != null;
            return goldGravestone.gold > 0 && limited && inRounds ? goldGravestone : null;
        }

        /// <summary>
        /// The override flags come from Has, so a blank price counts as absent; an absent price
        /// stays 0 and passes the non-negative check. Example: genericPrice=-5 is refused,
        /// genericPrice=0 alone is accepted.
        /// </summary>
        private static GravestonePriceGameplayEvent ReadGravestonePrice(DataReader reader)
        {
            var gravestonePrice = new GravestonePriceGameplayEvent()
            {
                expirationTime = reader.Required<DateTime>("expirationTime", TryParseFutureUtc),
                overrideGeneric = reader.Has("genericPrice"),
                genericPrice = reader.Optional<int>("genericPrice", TryParseInt, 0),
                overrideCharacter = reader.Has("characterPrice"),
                characterPrice = reader.Optional<int>("characterPrice", TryParseInt, 0)
            };
            bool overrides = gravestonePrice.overrideGeneric || gravestonePrice.overrideCharacter;
            return overrides && gravestonePrice.genericPrice >= 0 && gravestonePrice.characterPrice >= 0 ? gravestonePrice : null;
        }

        /// <summary>
        /// The shape of the TryParse helpers below, so the reader can take any of them, including
        /// the generic enum and sale-list ones.
        /// </summary>
        private delegate bool TryParse<T>(string text, out T value);

        /// <summary>
        /// Reads the message's values; AllParsed turns false once a required value is missing or any
        /// value present cannot be read.
        /// </summary>
        private class DataReader
        {
            /// <summary>
            /// A null message data is replaced by an empty dictionary, so every key then reads as
            /// missing.
            /// </summary>
            private readonly IDictionary<string, string> data;

            /// <summary>
            /// Starts true and is only ever ANDed with a read result, so one failure sticks for the
            /// rest of the message.
            /// </summary>
            public bool AllParsed { get; private set; } = true;

            public DataReader(IDictionary<string, string> data)
            {
                this.data = data ?? new Dictionary<string, string>();
            }

            /// <summary>
            /// A key whose value is empty or whitespace counts as missing.
            /// </summary>
            public bool Has(string key)
            {
                string text;
                return data.TryGetValue(key, out text) && !string.IsNullOrWhiteSpace(text);
            }

            /// <summary>
            /// A missing key yields parsed false and default(T), so a required value that is absent
            /// fails the same way as one that cannot be read.
            /// </summary>
            public T Required<T>(string key, TryParse<T> tryParse)
            {
                NotificationDataParserResult<T> result = Read(key, tryParse);
                AllParsed &= result.parsed;
                return result.data;
            }

            /// <summary>
            /// An absent key returns the fallback without touching AllParsed; a present one must
            /// parse, otherwise default(T) comes back, not the fallback.
            /// </summary>
            public T Optional<T>(string key, TryParse<T> tryParse, T fallback)
            {
                if (!Has(key))
                {
                    return fallback;
                }
                return Required(key, tryParse);
            }

            /// <summary>
            /// The text is trimmed before parsing, so " 12 " reads as 12; on failure the value is
            /// reset to default(T).
            /// </summary>
            private NotificationDataParserResult<T> Read<T>(string key, TryParse<T> tryParse)
            {
                var result = new NotificationDataParserResult<T>();
                if (Has(key))
                {
                    T value;
                    result.parsed = tryParse(data[key].Trim(), out value);
                    result.data = result.parsed ? value : default(T);
                }
                return result;
            }
        }

        private static bool TryParseText(string text, out string value)
        {
            value = text;
            return true;
        }

        /// <summary>
        /// Invariant culture with NumberStyles.Integer: a sign is allowed, group separators are
        /// not, so "1,000" fails.
        /// </summary>
        private static bool TryParseInt(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Under the invariant culture "0.25" parses and "0,25" does not; the text "NaN" or
        /// "Infinity" parses but is refused here.
        /// </summary>
        private static bool TryParseFloat(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && !float.IsNaN(value) && !float.IsInfinity(value);
        }

        /// <summary>
        /// Accepts "true" or "false" in any case.
        /// </summary>
        private static bool TryParseBool(string text, out bool value)
        {
            return bool.TryParse(text, out value);
        }

        /// <summary>
        /// Enum.TryParse also takes numbers and comma-joined names; the int check refuses plain
        /// numbers such as "1" and IsDefined refuses combinations, so only one declared name, in
        /// any case, passes.
        /// </summary>
        private static bool TryParseEnum<T>(string text, out T value) where T : struct
        {
            return Enum.TryParse(text, true, out value) && !int.TryParse(text, out _) && Enum.IsDefined(typeof(T), value);
        }

        /// <summary>
        /// Text without an offset is taken as UTC and text with one is converted to UTC, so
        /// "2030-01-31T18:00:00+02:00" becomes 16:00 UTC. A time not after the current UTC time
        /// fails, so an expired message is refused.
        /// </summary>
        private static bool TryParseFutureUtc(string text, out DateTime value)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value)
                && value > DateTime.UtcNow;
        }

        /// <summary>
        /// "1, 2,3" gives [1, 2, 3]; an empty part, as in "1,,2" or a trailing comma, makes the
        /// whole list fail.
        /// </summary>
        private static bool TryParseIntList(string text, out int[] value)
        {
            string[] parts = text.Split(',');
            value = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!TryParseInt(parts[i].Trim(), out value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every value of the enum (the sale prices index them all), each on sale or not.
        /// </summary>
        private static Dictionary<T, bool> SaleList<T>(bool onSale) where T : struct
        {
            // Every declared value becomes a key, so the sale dictionaries hold all towers and
            // items and later lookups by any of them find an entry.
            return Enum.GetValues(typeof(T)).Cast<T>().ToDictionary(t => t, t => onSale);
        }

        /// <summary>
        /// The named values on sale ("all" names them all).
        /// </summary>
        private static bool TryParseSaleList<T>(string text, out Dictionary<T, bool> value) where T : struct
        {
            // Only the whole text "all" selects everything; in "all,x" the part "all" goes to the
            // enum parser like any other name.
            bool all = string.Equals(text, ALL, StringComparison.OrdinalIgnoreCase);
            value = SaleList<T>(all);
            if (all)
            {
                return true;
            }

            // Each part must be one declared name; naming a value twice just sets it true again,
            // and one unknown name fails the whole list.
            foreach (string part in text.Split(','))
            {
                T item;
                if (!TryParseEnum(part.Trim(), out item))
                {
                    return false;
                }
                value[item] = true;
            }
            return true;
        }

        #endregion
    }
}
