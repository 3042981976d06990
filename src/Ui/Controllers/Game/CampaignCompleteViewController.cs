/*
 * Shows the campaign-complete screen. SetControllerData must be called before the buttons are
 * used: it stores the navigation item, coin reward and main-menu action, fills the localized texts
 * and plays the clear sound. The buttons share through ShareUiCommand, start the rate flow through
 * RateUsUiCommand, or close the screen and go home.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Commands;

namespace LORRETEC.Ui.Controllers.Game
{
    public class CampaignCompleteViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/CampaignCompleteViewController";
        public AudioClip clearCampaignAudio;
        public Text congratsText;
        public Text campaignModeCompleteText;
        public Text rewardAmountText;
        public Text addedToBackpacText;

        private DataManager DataManager
        {
            get { return GameManager.Instance.DataManager; }
        }

        private NavigationManager NavigationManager
        {
            get { return GameManager.Instance.NavigationManager; }
        }

        private SoundManager SoundManager
        {
            get { return GameManager.Instance.SoundManager; }
        }

        /// <summary>
        /// Set while a share sheet is open, so repeated taps are ignored until the share callback
        /// clears it.
        /// </summary>
        private bool sharingInProgress;
        private NavigationItem self;
        private int coinsReward;
        private Action goMainMenuAction;

        public void SetControllerData(NavigationItem self, Action goMainMenuAction, int coinsReward)
        {
            this.self = self;
            this.goMainMenuAction = goMainMenuAction;
            this.coinsReward = coinsReward;
            UpdateView();
            SoundManager.PlayUISound(clearCampaignAudio, true);
        }

        private void UpdateView()
        {
            congratsText.text = ScriptLocalization.CONGRATS;
            campaignModeCompleteText.text = ScriptLocalization.CAMPAIGN_MODE_COMPLETE;
            // "N0" adds group separators and drops decimals; for example, 1500 shows as "+1,500"
            // in an English culture.
            rewardAmountText.text = "+" + coinsReward.ToString("N0");
            addedToBackpacText.text = ScriptLocalization.ADDED_TO_BACKPACK;
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);
        }

        public void ShareButtonTapped()
        {
            if (sharingInProgress)
            {
                return;
            }

            sharingInProgress = true;

            new ShareUiCommand(() => { sharingInProgress = false; }).Execute();
        }


        public void RateButtonTapped()
        {
            // UpdateView runs after the rate bonus is granted; it redraws only this screen's
            // texts.
            var rateUsCommand = new RateUsUiCommand(DataManager, NavigationManager, () => { UpdateView(); });
            rateUsCommand.Execute();
        }

        public void HomeButtonTapped()
        {
            Close();
            // The home action is optional; the navigation item is hidden first either way.
            if (goMainMenuAction != null)
            {
                goMainMenuAction();
            }
        }
    }
}
