/*
 * Shows one timed gameplay event as either an active box with a live countdown or an inactive
 * finished box, and turns on only the special sub-view that matches the event's runtime type.
 * Initialize stores the event, view type and expiry callback, starts the timer only for active
 * events, and then builds the view. After that, Update refreshes the countdown about once a
 * second. When the remaining time goes negative, it stops the timer and calls the expiry callback
 * once. Each sub-view receives the base event and the view type and casts the event itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class EventNotificationBox : BaseNotificationBox
    {
        [Header("Main")]
        public GameObject activeBoxBackground;

        public Text activeBoxTimerText;
        public GameObject inactiveBoxBackground;
        public Text inactiveBoxText;

        [Header("Special")]
        public DoubleRewardBoxView doubleRewardBoxView;

        public GravestonePriceOverrideBoxView gravestonePriceOverrideBoxView;
        public GoldGravestoneRewardBoxView goldGravestoneRewardBoxView;
        public DefenseItemSaleRewardBoxView defenseItemSaleRewardBoxView;

        private GameplayEventViewType viewType;
        private BaseGameplayEvent gameplayEvent;
        private Action expireEventAction;
        private bool timerOn;

        /// <summary>
        /// Minimum seconds of game time between countdown refreshes.
        /// </summary>
        private float UPDATE_TIME_RATE = 1.0f;
        private float lastUpdateTime;

        private void Update()
        {
            // The strict comparison means a refresh happens only after more than one second has
            // passed since the last one.
            if (timerOn && lastUpdateTime + UPDATE_TIME_RATE < Time.time)
            {
                lastUpdateTime = Time.time;
                // Remaining time is recomputed from DateTime.UtcNow on each refresh, so the
                // countdown follows the clock rather than summing frame times.
                UpdateExpirationTime(gameplayEvent.expirationTime - DateTime.UtcNow);
            }
        }

        public void Initialize(BaseGameplayEvent gameplayEvent, GameplayEventViewType viewType, Action expireEventAction)
        {
            this.gameplayEvent = gameplayEvent;
            this.viewType = viewType;
            this.expireEventAction = expireEventAction;

            if (gameplayEvent.IsActive)
            {
                // Starting at -1 makes the first check pass (-1 + 1 = 0 < Time.time) as soon as
                // Time.time is above zero, so the timer text fills right away instead of a second
                // later.
                lastUpdateTime = -UPDATE_TIME_RATE;
                timerOn = true;
            }
            else
            {
                timerOn = false;
            }

            UpdateView();
        }

        private void UpdateExpirationTime(TimeSpan time)
        {
            // Turning timerOn off before the callback keeps Update from calling the callback again
            // on later frames.
            if (time.TotalHours < 0)
            {
                timerOn = false;
                expireEventAction();
            }
            else
            {
                // TotalHours keeps counting past a day, so 1 day 2 h 5 m 9 s shows as 26:05:09,
                // with minutes and seconds padded to two digits.
                activeBoxTimerText.text = string.Format("{0}:{1}:{2}", (int)time.TotalHours, time.Minutes.ToString("D2"), time.Seconds.ToString("D2"));
            }
        }

        private void UpdateView()
        {
            inactiveBoxText.text = I2.Loc.ScriptLocalization.FINISHED;

            activeBoxBackground.gameObject.SetActive(gameplayEvent.IsActive);
            inactiveBoxBackground.gameObject.SetActive(!gameplayEvent.IsActive);

            var modelType = gameplayEvent.GetType();

            // All four special views are hidden first, so a reused box never keeps a sub-view left
            // over from an earlier event.
            doubleRewardBoxView.gameObject.SetActive(false);
            gravestonePriceOverrideBoxView.gameObject.SetActive(false);
            goldGravestoneRewardBoxView.gameObject.SetActive(false);
            defenseItemSaleRewardBoxView.gameObject.SetActive(false);

            // The check is an exact type match through GetType. An event of any other type,
            // subclasses included, leaves all four special views hidden.
            if (modelType == typeof(DoubleIncomesGameplayEvent))
            {
                doubleRewardBoxView.gameObject.SetActive(true);
                doubleRewardBoxView.UpdateView(gameplayEvent, viewType);
            }

            if (modelType == typeof(GravestonePriceGameplayEvent))
            {
                gravestonePriceOverrideBoxView.gameObject.SetActive(true);
                gravestonePriceOverrideBoxView.UpdateView(gameplayEvent, viewType);
            }

            if (modelType == typeof(GoldGravestoneGameplayEvent))
            {
                goldGravestoneRewardBoxView.gameObject.SetActive(true);
                goldGravestoneRewardBoxView.UpdateView(gameplayEvent, viewType);
            }

            if (modelType == typeof(DefenseItemsSaleGameplayEvent))
            {
                defenseItemSaleRewardBoxView.gameObject.SetActive(true);
                defenseItemSaleRewardBoxView.UpdateView(gameplayEvent, viewType);
            }
        }
    }
}
