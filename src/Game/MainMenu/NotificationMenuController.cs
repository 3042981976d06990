/*
 * Shows the player's gameplay events as a scrolling list of notification boxes, with a "new"
 * section for active events and an "old" section for inactive ones, and keeps a badge counting the
 * new boxes. Initialize stores the progress callback, loads the event data and subscribes to
 * incoming push events. Open and Close toggle the animator's open flag, and Open also rebuilds the
 * list. Every refresh re-checks the events holder, recounts boxes and destroys the previous boxes,
 * so boxes are never reused. Claiming a reward grants its contents, archives it and rebuilds; an
 * expiring event box just rebuilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Effects;
using LORRETEC.Ui.View.Menu.Notifications;

namespace LORRETEC.Game.MainMenu
{
    public class NotificationMenuController : MonoBehaviour
    {
        /// <summary>
        /// Animator bool parameter names; K_OPEN is also read back in OnGameEventReceived to tell
        /// whether the menu is showing.
        /// </summary>
        private const string K_OPEN = "open";
        private const string K_NEW = "new";

        public Animator animator;
        public Text newNotificationCountText;

        [Header("Scroll view")]
        public ScrollRect scrollRect;
        public EventNotificationBox eventNotificationBoxPrefab;
        public RewardNotificationBox rewardNotificationBoxPrefab;

        public Text newSectionTitleText;
        public Text oldSectionTitleText;

        private Action updateProgressAction;
        private List<BaseGameplayEvent> models;
        private List<BaseNotificationBox> views;
        /// <summary>
        /// These count boxes, not events: each event adds its GetMaxView value, so a count can
        /// exceed the number of events.
        /// </summary>
        private int newEventViewsCount;
        private int oldEventViewsCount;

        private GameplayEventsHolder GameplayEventsHolder => GameManager.Instance.DataManager.PlayerData.gameplayEvents;
        private GameSoundEffectHolder GameSoundEffects => GameManager.Instance.DataManager.GetGameSound();
        private DataManager DataManager => GameManager.Instance.DataManager;
        private SoundManager SoundManager => GameManager.Instance.SoundManager;
        private PushNotificationManager PushNotificationManager => GameManager.Instance.PushNotificationManager;

        public void Initialize(Action updateProgressAction)
        {
            this.updateProgressAction = updateProgressAction;

            RefreshModels();

            // Paired with the removal in OnDestroy.
            PushNotificationManager.GameEventReceived += OnGameEventReceived;
        }

        public void Open()
        {
            animator.SetBool(K_OPEN, true);
            RebuildView();
        }

        public void Close()
        {
            animator.SetBool(K_OPEN, false);
        }

        private void OnDestroy()
        {
            PushNotificationManager.GameEventReceived -= OnGameEventReceived;
        }

        /// <summary>
        /// Refreshes data, counts and badge and clears existing boxes without creating new ones;
        /// only RebuildView goes on to instantiate them.
        /// </summary>
        private void RefreshModels()
        {
            GameplayEventsHolder.CheckAllEvents();

            BuildData();
            UpdateNewNotificationBadge();
        }

        private void RebuildView()
        {
            RefreshModels();
            UpdateView();
        }

        private void BuildData()
        {
            newEventViewsCount = default;
            oldEventViewsCount = default;
            models = GameplayEventsHolder.GetAllEvents();

            // Example: active events with max views 2 and 1 plus an inactive one with 1 give
            // newEventViewsCount 3 and oldEventViewsCount 1, so the badge shows 3.
            for (var i = 0; i < models.Count; i++)
            {
                if (models[i].IsActive)
                {
                    newEventViewsCount += (int) models[i].GetMaxView();
                }
                else
                {
                    oldEventViewsCount += (int) models[i].GetMaxView();
                }
            }

            // The first call creates the list with spare capacity; later calls destroy every box's
            // GameObject and empty the list so UpdateView starts from nothing.
            if (views == null)
            {
                views = new List<BaseNotificationBox>(models.Count + 5);
            }
            else
            {
                for (var i = 0; i < views.Count; i++)
                {
                    Destroy(views[i].gameObject);
                }

                views.Clear();
            }
        }

        private void UpdateNewNotificationBadge()
        {
            newNotificationCountText.text = newEventViewsCount.ToString();
            animator.SetBool(K_NEW, newEventViewsCount > 0);
        }

        private void UpdateView()
        {
            newSectionTitleText.text = I2.Loc.ScriptLocalization.SECTION_NEW;
            oldSectionTitleText.text = I2.Loc.ScriptLocalization.SECTION_OLD;

            // Records the views index of the first box of the first inactive event; it stays -1
            // when every event is active or there are no events.
            var sectionSplit = -1;
            for (var i = 0; i < models.Count; i++)
            {
                if (sectionSplit == -1 && models[i].IsActive == false)
                {
                    sectionSplit = views.Count;
                }

                AddNotificationBox(models[i]);
            }

            newSectionTitleText.gameObject.SetActive(newEventViewsCount > 0);
            oldSectionTitleText.gameObject.SetActive(oldEventViewsCount > 0);

            if (sectionSplit != -1)
            {
                // Moves the old-section title to one sibling index below the first old box's
                // current index within the scroll content, placing it at the border between the
                // sections.
                oldSectionTitleText.transform.SetSiblingIndex(views[sectionSplit].transform.GetSiblingIndex() - 1);
            }
        }

        private void AddNotificationBox(BaseGameplayEvent model)
        {
            // One box per view; event boxes get their 1-based index cast to GameplayEventViewType,
            // so a count of 2 yields boxes with view types 1 and 2, while reward boxes repeat the
            // same model each time.
            var viewCount = (int) model.GetMaxView();
            for (var index = 1; index <= viewCount; index++)
            {
                // Exact type comparison, so a subclass of BackpackRewardGameplayEvent would take
                // the event-box branch.
                if (typeof(BackpackRewardGameplayEvent) == model.GetType())
                {
                    var view = Instantiate(rewardNotificationBoxPrefab.gameObject, scrollRect.content).GetComponent<RewardNotificationBox>();
                    view.gameObject.SetActive(true);
                    view.Initialize(model, ClaimAction);

                    views.Add(view);
                }
                else
                {
                    var view = Instantiate(eventNotificationBoxPrefab.gameObject, scrollRect.content).GetComponent<EventNotificationBox>();
                    view.gameObject.SetActive(true);
                    view.Initialize(model, (GameplayEventViewType) index, ExpireEventAction);

                    views.Add(view);
                }
            }
        }

        private void RedeemReward(BackpackRewardGameplayEvent reward)
        {
            // Starts with the coins sound; health and then xp override it, so the last nonzero
            // reward wins: gold 50 with xp 10 plays the xp sound.
            var soundToPlay = GameSoundEffects.dailyBonusCoins;
            if (reward.backpackGold > 0)
            {
                DataManager.PlayerData.playerBackpack.gold += reward.backpackGold;
            }
            if (reward.backpackHealth > 0)
            {
                soundToPlay = GameSoundEffects.dailyBonusHealth;
                DataManager.PlayerData.playerBackpack.healthPacksCount += reward.backpackHealth;
            }
            if (reward.xp > 0)
            {
                soundToPlay = GameSoundEffects.dailyBonusXp;
                DataManager.PlayerData.currentExperience += reward.xp;
            }

            // Saving and notifying happen once, after all additions.
            SoundManager.PlayUISound(soundToPlay, true);
            DataManager.SavePlayerData();
            updateProgressAction.Invoke();
        }

        private void ExpireEventAction()
        {
            RebuildView();
        }

        private void ClaimAction(BackpackRewardGameplayEvent reward)
        {
            // Grants first, then removes from backpackRewards and archives, then rebuilds so the
            // claimed box disappears.
            RedeemReward(reward);

            GameplayEventsHolder.backpackRewards.Remove(reward);
            GameplayEventsHolder.ArchiveGameplayEvent(reward);

            RebuildView();
        }

        private void OnGameEventReceived()
        {
            // When the menu is closed only data, counts and badge refresh; existing boxes are
            // destroyed and get rebuilt by the next Open.
            if (animator.GetBool(K_OPEN))
            {
                RebuildView();
            }
            else
            {
                RefreshModels();
            }
        }
    }
}
