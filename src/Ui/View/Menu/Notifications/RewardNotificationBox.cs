/*
 * Shows a backpack reward as a claimable box while active, or as a claimed box with the date and
 * time it became inactive. Each reward kind (experience, backpack health, gold) shows its
 * container only when its amount is nonzero, so several can appear together. Tapping claim hands
 * the stored model to the callback given to Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class RewardNotificationBox : BaseNotificationBox
    {
        [Header("Main")]
        public GameObject activeBoxBackground;

        public Text claimButtonText;
        public GameObject inactiveBoxBackground;
        public Text claimedLabelText;
        public Text claimedDateLabelText;
        public Text claimedTimeLabelText;

        [Header("Special")]
        public GameObject coinRewardContainer;

        public GameObject healthRewardContainer;
        public GameObject expRewardContainer;
        public Text coinCountText;
        public Text helathCountText;
        public Text helathFreeLabelText;
        public Text expCountText;
        public Text expLabelText;

        private BackpackRewardGameplayEvent model;
        private Action<BackpackRewardGameplayEvent> claimAction;

        public void Initialize(BaseGameplayEvent model, Action<BackpackRewardGameplayEvent> claimAction)
        {
            // The cast throws InvalidCastException unless the event is a
            // BackpackRewardGameplayEvent.
            this.model = (BackpackRewardGameplayEvent)model;
            this.claimAction = claimAction;

            UpdateView();
        }

        private void UpdateView()
        {
            activeBoxBackground.gameObject.SetActive(model.IsActive);
            inactiveBoxBackground.gameObject.SetActive(!model.IsActive);

            // All reward containers are hidden first, so a reused box shows only the kinds present
            // in the current model.
            expRewardContainer.gameObject.SetActive(false);
            healthRewardContainer.gameObject.SetActive(false);
            coinRewardContainer.gameObject.SetActive(false);

            if (model.IsActive)
            {
                claimButtonText.text = I2.Loc.ScriptLocalization.CLAIM;
            }
            else
            {
                claimedLabelText.text = I2.Loc.ScriptLocalization.CLAIMED;

                // The stored inactiveStartDate is formatted as-is, with no time-zone conversion.
                // The layout follows the current culture's short date and long time patterns.
                claimedDateLabelText.text = model.inactiveStartDate.ToShortDateString();
                claimedTimeLabelText.text = model.inactiveStartDate.ToLongTimeString();
            }

            // Any nonzero amount shows its container and gets a leading plus sign; xp 50 shows
            // "+50".
            if (model.xp != 0)
            {
                expRewardContainer.gameObject.SetActive(true);
                expCountText.text = "+" + model.xp;

                expLabelText.text = I2.Loc.ScriptLocalization.exp;
            }

            if (model.backpackHealth != 0)
            {
                healthRewardContainer.gameObject.SetActive(true);
                helathCountText.text = "+" + model.backpackHealth.ToString();

                helathFreeLabelText.text = I2.Loc.ScriptLocalization.FREE_HEALTH;
            }
            if (model.backpackGold != 0)
            {
                coinRewardContainer.gameObject.SetActive(true);
                coinCountText.text = "+" + model.backpackGold.ToString();
            }
        }

        /// <summary>
        /// Passes the model from Initialize to the claim callback. This method does not redraw the
        /// box afterwards.
        /// </summary>
        public void ClaimButtonTapped()
        {
            claimAction(model);
        }
    }
}
