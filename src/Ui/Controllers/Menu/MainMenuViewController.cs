/*
 * Holds the main menu's navigation item and a back button whose action is set by other code. The
 * button starts hidden. ShowBackButton stores an action and shows the button, while HideBackButton
 * only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

using LORRETEC.Core.Models;

namespace LORRETEC.Ui.Controllers.Menu
{
    public class MainMenuViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/MainMenuViewController";

        public Button backButton;

        private NavigationItem self;
        private System.Action backButtonAction;

        // View Controller API
        public void SetControllerData(NavigationItem self)
        {
            this.self = self;
            HideBackButton();
        }

        // Getters
        public NavigationItem GetNavigationItem()
        {
            return self;
        }

        public void ShowBackButton(System.Action backButtonAction)
        {
            this.backButtonAction = backButtonAction;

            backButton.gameObject.SetActive(true);
        }

        public System.Action GetbackButtonAction()
        {
            return backButtonAction;
        }

        /// <summary>
        /// The stored action is not cleared, so GetbackButtonAction and BackButtonTapped can still
        /// return or run it after hiding.
        /// </summary>
        public void HideBackButton()
        {
            backButton.gameObject.SetActive(false);
        }

        // Actions
        public void BackButtonTapped()
        {
            if (backButtonAction != null)
            {
                backButtonAction();
            }
        }
    }
}
