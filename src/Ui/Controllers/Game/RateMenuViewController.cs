/*
 * Shows a rating prompt with a bonus experience amount and two choices. Both buttons hide the item
 * and run the close callback; Yes also runs the shop callback afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using LORRETEC.Core.Models;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui.Controllers.Game
{
    public class RateMenuViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/RateMenuViewController";

        private NavigationItem self;
        private System.Action openShopAction;
        private System.Action closeAction;

        private int bonusExperience;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }

        [SerializeField]
        private Text rateUsHeaderText;

        [SerializeField]
        private Text enjoyingZombiedText;

        [SerializeField]
        private Text pleaseLetUsKnowText;

        [SerializeField]
        private Text expNumberText;

        [SerializeField]
        private Text expText;

        /// <summary>
        /// Stores the data and fills the texts at once; this class only displays the bonus value.
        /// </summary>
        public void SetControllerData(NavigationItem self, System.Action openShopAction, System.Action closeAction, int bonusExperience)
        {
            this.self = self;
            this.openShopAction = openShopAction;
            this.closeAction = closeAction;
            this.bonusExperience = bonusExperience;

            UpdateView();
        }

        private void UpdateView()
        {
            rateUsHeaderText.text = ScriptLocalization.RATE_US;
            enjoyingZombiedText.text = ScriptLocalization.ENJOYING_ZOMBIED_Q;
            pleaseLetUsKnowText.text = ScriptLocalization.PLEASE_LET_US_KNOW_WHAT_YOU_THINK;
            // A value of 50 shows as "+50".
            expNumberText.text = "+" + bonusExperience;
            expText.text = ScriptLocalization.exp;
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);

            if (closeAction != null)
            {
                closeAction();
            }
        }

        // Button Actions
        public void NoButtonTapped()
        {
            Close();
        }

        public void YesButtonTapped()
        {
            // Close runs first, so on both buttons the close callback fires before the shop
            // callback.
            Close();

            if (openShopAction != null)
            {
                openShopAction();
            }
        }
    }
}
