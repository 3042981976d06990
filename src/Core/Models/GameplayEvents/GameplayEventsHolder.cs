/*
 * Holds the player's gameplay events: a list of backpack rewards, one instance of each timed event
 * type, and a bounded history of outdated events. CheckAllEvents moves expired active events into
 * the history, GetAllEvents builds the list to display, and Clear resets everything. The timed
 * event instances are created in the constructor and are switched on and off through their status
 * rather than replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [Serializable]
    public class GameplayEventsHolder
    {
        const bool SHOW_LOG = true;

        /// <summary>
        /// Caps the history: with 8 entries, archiving one more drops the oldest, so the count
        /// stays at 8.
        /// </summary>
        const int MAX_OUTDATED_EVENTS = 8;

        public List<BackpackRewardGameplayEvent> backpackRewards;
        public DoubleIncomesGameplayEvent doubleIncomes;
        public DefenseItemsSaleGameplayEvent itemsSale;
        public GoldGravestoneGameplayEvent goldGravestone;
        public GravestonePriceGameplayEvent gravestonePrice;
        public List<BaseGameplayEvent> outdatedEvents;

        public GameplayEventsHolder()
        {
            backpackRewards = new List<BackpackRewardGameplayEvent>();
            outdatedEvents = new List<BaseGameplayEvent>(10);
            doubleIncomes = new DoubleIncomesGameplayEvent();
            itemsSale = new DefenseItemsSaleGameplayEvent();
            goldGravestone = new GoldGravestoneGameplayEvent();
            gravestonePrice = new GravestonePriceGameplayEvent();
        }

        public void Clear()
        {
            backpackRewards.Clear();
            outdatedEvents.Clear();
            // Dummy is not Active, so the event objects stay in place but stop being listed,
            // expired or logged.
            DeactivateEvent(doubleIncomes);
            DeactivateEvent(itemsSale);
            DeactivateEvent(goldGravestone);
            DeactivateEvent(gravestonePrice);
        }

        public void CheckAllEvents()
        {
            // Expiration times are compared against UTC, and backpack rewards are never checked
            // for expiry.
            DateTime now = DateTime.UtcNow;
           
            CheckEvent(doubleIncomes, now);
            CheckEvent(itemsSale, now);
            CheckEvent(goldGravestone, now);
            CheckEvent(gravestonePrice, now);
        }

        /// <summary>
        /// Order: backpack rewards with the last added first, then active timed events in field
        /// order, then the history with the newest first.
        /// </summary>
        public List<BaseGameplayEvent> GetAllEvents()
        {
            List<BaseGameplayEvent> list = new List<BaseGameplayEvent>(15);
            for (int i = backpackRewards.Count - 1; i >= 0; i--)
            {
                list.Add(backpackRewards[i]);
            }
            
            AddIfActive(doubleIncomes, list);
            AddIfActive(itemsSale, list);
            AddIfActive(goldGravestone, list);
            AddIfActive(gravestonePrice, list);

            for (int i = outdatedEvents.Count - 1; i >= 0; i--)
            {
                list.Add(outdatedEvents[i]);
            }

            return list;
        }

        public void ArchiveGameplayEvent(BaseGameplayEvent gameplayEvent)
        {
            // Only active events are archived, so archiving the same event twice adds one entry.
            // The history keeps the same object the field points to, so later status changes on
            // that event also show in the archived entry.
            if (gameplayEvent.status == GameplayEventStatusType.Active)
            {
                gameplayEvent.status = GameplayEventStatusType.Outdated;
                gameplayEvent.inactiveStartDate = DateTime.Now;
                if (outdatedEvents.Count >= MAX_OUTDATED_EVENTS)
                {
                    outdatedEvents.RemoveAt(0);
                }
                outdatedEvents.Add(gameplayEvent);
            }
        }
 
        void CheckEvent(BaseGameplayEvent gameplayEvent, DateTime now)
        {
            if (gameplayEvent.IsActive)
            {
                if (now > gameplayEvent.expirationTime)
                {
                    ArchiveGameplayEvent(gameplayEvent);
                }                
            }

            // Logs only events that are still active after the expiry check.
            if (SHOW_LOG && gameplayEvent.IsActive)
            {
                gameplayEvent.PrintToLog();
            }
        }

        void DeactivateEvent(BaseGameplayEvent gameplayEvent)
        {
            gameplayEvent.status = GameplayEventStatusType.Dummy;
        }

        void AddIfActive(BaseGameplayEvent gameEvent, List<BaseGameplayEvent> list)
        {
            if (gameEvent.IsActive)
            {
                list.Add(gameEvent);
            }
        }
    }
}
