/*
 * Handles a rate-us request. The first time, it opens a modal rate menu whose confirm callback
 * grants a one-time experience bonus, saves player data, refreshes the caller's view and opens the
 * store page. Once the bonus has been received, it goes straight to the store.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Game;

namespace LORRETEC.Ui.Commands
{
    public class RateUsUiCommand
    {
        /// <summary>
        /// Added to currentExperience only once, guarded by rateUsBonusReceived, and also passed to
        /// the rate menu for display.
        /// </summary>
        public const int RATE_US_BONUS_EXPERIENCE = 23;

        private DataManager dataManager;
        private NavigationManager navigationManager;
        private Action updateViewAction;

        public RateUsUiCommand(DataManager dataManager, NavigationManager navigationManager, Action updateViewAction)
        {
            this.dataManager = dataManager;
            this.navigationManager = navigationManager;
            this.updateViewAction = updateViewAction;
        }

        public void Execute()
        {
            if (!dataManager.PlayerData.rateUsBonusReceived)
            {
                ShowRateUsMenuPopup();
            }
            else
            {
                OpenShopAction();
            }
        }

        private void OpenShopAction()
        {
            // Checked again because this also runs from the popup's confirm callback. The flag is
            // set and saved before the store opens, so any later call skips the bonus.
            if (!dataManager.PlayerData.rateUsBonusReceived)
            {
                dataManager.PlayerData.currentExperience += RATE_US_BONUS_EXPERIENCE;
                dataManager.PlayerData.rateUsBonusReceived = true;
                dataManager.SavePlayerData();
                updateViewAction();
            }

            NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
        }

        private void ShowRateUsMenuPopup()
        {
            var rateMenuItem = navigationManager.Navigate(RateMenuViewController.ResourcePath, NavigationType.Modal);
            RateMenuViewController rateMenuViewController = rateMenuItem.gameObject.GetComponent<RateMenuViewController>();
            // Confirm routes into OpenShopAction. The other callback does nothing, which leaves
            // the bonus flag unset.
            rateMenuViewController.SetControllerData(rateMenuItem, () => { OpenShopAction(); }, () => { },
                RATE_US_BONUS_EXPERIENCE);
        }
    }
}
