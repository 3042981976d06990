/*
 * Shows a localized hint to tap graves for extra coins, with a confirm button, as a navigation
 * item. SetControllerData must be called first to store the item and an optional close callback
 * and to fill the texts. Tapping the button hides the item through the GameManager's
 * NavigationManager and then runs the callback.
 */
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.Controllers.Game
{
    public class GraveTapInfoViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/GraveTapInfoViewController";

        [SerializeField]
        private Text infoText;

        [SerializeField]
        private Text buttonText;

        private NavigationItem self;

        private System.Action closeAction;

        private NavigationManager NavigationManager
        {
            get
            {
                return GameManager.Instance.NavigationManager;
            }
        }

        public void SetControllerData(NavigationItem self, System.Action closeAction)
        {
            this.self = self;
            this.closeAction = closeAction;

            this.UpdateView();
        }

        private void UpdateView()
        {
            this.infoText.text = ScriptLocalization.TAP_ON_THE_GRAVES_FOR_EXTRA_COINS;
            this.buttonText.text = ScriptLocalization.GOT_IT;
        }

        /// <summary>
        /// The item is hidden before the callback runs, and a null callback is skipped.
        /// </summary>
        private void Close()
        {
            this.NavigationManager.HideNavigationItem(this.self);

            if (this.closeAction != null)
            {
                this.closeAction();
            }
        }

        public void CloseButtonTapped()
        {
            this.Close();
        }
    }
}
