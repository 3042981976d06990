/*
 * Counts taps on this object's TouchListener, and every 21st tap turns on the ad manager's
 * developer no-ad mode and opens the debug info view modally with a confirming message.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Game.MainMenu {
    [RequireComponent(typeof(TouchListener))]
    public class NoAdTestingTappableObject : MonoBehaviour {
        private NavigationManager NavigationManager {
            get {
                return GameManager.Instance.NavigationManager;
            }
        }

        private AdManager AdManager {
            get {
                return GameManager.Instance.AdManager;
            }
        }

        private TouchListener touchListener;
        /// <summary>
        /// Reset in Awake only, so the count carries over when the object is disabled and enabled
        /// again.
        /// </summary>
        private int developersNumberOfTapps;

        private void Awake() {
            touchListener = GetComponent<TouchListener>();
            developersNumberOfTapps = 0;
        }

        private void OnEnable() {
            touchListener.Tapped += TappedHandler;
        }

        private void OnDisable() {
            touchListener.Tapped -= TappedHandler;
        }

        private void TappedHandler(object sender, EventArgs e) {
            developersNumberOfTapps++;

            // The check is strictly greater than 20, so the 21st tap triggers the action, and the
            // count restarts from zero afterwards.
            if (developersNumberOfTapps > 20) {
                developersNumberOfTapps = 0;
                NoAdAction();
            }
        }

        private void NoAdAction() {
            // The navigation result gives the modal's game object, whose DebugInfoViewController
            // then receives the message.
            var controllerParamas = NavigationManager.Navigate(DebugInfoViewController.ResourcePath, NavigationType.Modal);
            var debugInfoController = controllerParamas.gameObject.GetComponent<DebugInfoViewController>();

            AdManager.NoAdDeveloperMode(true);
            debugInfoController.SetControllerData(controllerParamas, null, "No Ad mode enabled!", true);
        }
    }
}
