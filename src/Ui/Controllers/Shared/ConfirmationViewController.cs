/*
 * Shows a yes/no question with caller-supplied text and runs the matching callback after asking to
 * be hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class ConfirmationViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/ConfirmationViewController";

        private NavigationItem self;
        private System.Action noAction;
        private System.Action yesAction;

        [SerializeField]
        private Text questionText;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }

        // View Controller API
        public void SetControllerData(NavigationItem self, System.Action noAction, System.Action yesAction, string questionString)
        {
            this.self = self;
            this.noAction = noAction;
            this.yesAction = yesAction;
            // The question string is shown exactly as given; no localization happens here.
            questionText.text = questionString;
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);
        }

        public void NoButtonTapped()
        {
            // Both buttons hide before running their callback; a missing callback just closes the
            // popup.
            Close();

            if (noAction != null)
            {
                noAction();
            }
        }

        public void YesButtonTapped()
        {
            Close();

            if (yesAction != null)
            {
                yesAction();
            }
        }
    }
}
