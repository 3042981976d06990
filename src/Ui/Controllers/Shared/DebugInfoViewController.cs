/*
 * Shows a text in an input field, editable or read-only as the caller chooses, and closes through
 * the navigation stack.
 */
using UnityEngine;
using UnityEngine.UI;

using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class DebugInfoViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/DebugInfoViewController";

        private NavigationItem self;
        private System.Action closeAction;

        [SerializeField]
        private InputField inputText;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }

        public void SetControllerData(NavigationItem self, System.Action closeAction, string textString, bool isReadOnly)
        {
            this.self = self;
            this.closeAction = closeAction;

            inputText.text = textString;
            // With isReadOnly false the user may edit the text, but this class passes nothing
            // back; the close callback takes no arguments.
            inputText.readOnly = isReadOnly;
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);
        }

        public void CloseButtonTapped()
        {
            Close();

            if (closeAction != null)
            {
                closeAction();
            }
        }
    }
}
