/*
 * Presents a consent popup about personal data use, with texts from the localization tables and
 * the app's product name as its title. Yes and No both record that the popup was shown, store the
 * choice in player data and save it. Then they hide the item and run the close callback. Two link
 * buttons open external privacy policy pages.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using LORRETEC.Core.Models;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui.Controllers.Menu
{
    public class GDPRComplianceViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/GDPRComplianceViewController";

        private NavigationItem self;
        private System.Action closeAction;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text topText;
        
        [SerializeField]
        private Text questionText;

        [SerializeField]
        private Text bottomText;

        [SerializeField]
        private Text partnersText;

        [SerializeField]
        private Text yesButtonText;

        [SerializeField]
        private Text noButtonText;

        // View Controller API
        public void SetControllerData(NavigationItem self, System.Action closeAction)
        {
            this.self = self;
            this.closeAction = closeAction;

            UpdateView();
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);

            if (closeAction != null)
            {
                closeAction();
            }
        }

        private void UpdateView()
        {
            titleText.text = Application.productName;
            topText.text = ScriptLocalization.GDPR_TOP_TEXT;
            questionText.text = ScriptLocalization.GDPR_QUESTION_TEXT;
            bottomText.text = ScriptLocalization.GDPR_BOTTOM_TEXT;
            partnersText.text = ScriptLocalization.GDPR_PARTNERS_TEXT;
            yesButtonText.text = ScriptLocalization.GDPR_YES_BUTTON_TEXT;
            noButtonText.text = ScriptLocalization.GDPR_NO_BUTTON_TEXT;
        }

        /// <summary>
        /// Marking the popup as shown is saved together with the choice, so either answer is
        /// persisted in one save.
        /// </summary>
        private void UpdatePersonalDataSetting(bool usePersonalData)
        {
            DataManager.PlayerData.gdprCompliancePopupWasShown = true;
            DataManager.PlayerData.usePersonalData = usePersonalData;
            DataManager.SavePlayerData();
        }

        // Button Actions
        public void UnityLinkTapped()
        {
            Application.OpenURL("https://unity3d.com/legal/privacy-policy");
        }

        /// <summary>
        /// Opens the second privacy policy page; like the other link, it leaves the popup open and
        /// records nothing.
        /// </summary>
        public void HeyzapLinkTapped()
        {
            Application.OpenURL("https://www.fyber.com/legal/privacy-policy/");
        }

        /// <summary>
        /// The setting is saved before Close, so the close callback can read the stored answer.
        /// </summary>
        public void NoButtonTapped()
        {
            UpdatePersonalDataSetting(false);
            Close();
        }

        public void YesButtonTapped()
        {
            UpdatePersonalDataSetting(true);
            Close();
        }
    }
}
