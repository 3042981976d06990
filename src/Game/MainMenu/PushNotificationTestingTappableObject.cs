/*
 * Counts taps on this object and, on the 21st tap, opens a modal info view showing the player's
 * stored notification registration token and last notification info, then starts counting again.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Game.MainMenu
{
    [RequireComponent(typeof(TouchListener))]
    public class PushNotificationTestingTappableObject : MonoBehaviour
    {
        private TouchListener touchListener;
        private int developersNumberOfTapps;

        private NavigationManager NavigationManager => GameManager.Instance.NavigationManager;
        private PlayerData PlayerData => GameManager.Instance.DataManager.PlayerData;

        private void Awake()
        {
            // The TouchListener is guaranteed by RequireComponent.
            touchListener = GetComponent<TouchListener>();
            developersNumberOfTapps = 0;
        }

        private void OnEnable()
        {
            // Taps are only counted while the component is enabled.
            touchListener.Tapped += TappedHandler;
        }

        private void OnDisable()
        {
            touchListener.Tapped -= TappedHandler;
        }

        private void TappedHandler(object sender, EventArgs e)
        {
            developersNumberOfTapps++;
            // Greater than 20 means the modal opens on the 21st tap; the counter lives in memory
            // and is not reset by disabling the object.
            if (developersNumberOfTapps > 20)
            {
                developersNumberOfTapps = 0;

                ShowDebugInfo();
            }
        }

        private void ShowDebugInfo()
        {
            var item = NavigationManager.Navigate(DebugInfoViewController.ResourcePath, NavigationType.Modal);
            // Navigate returns the created item, and the controller is looked up on its
            // GameObject.
            var controller = item.gameObject.GetComponent<DebugInfoViewController>();
            var text = $"RegistrationToken:{PlayerData.notificationRegistrationToken} \n --- \n {PlayerData.lastNotificationInfo}";
            controller.SetControllerData(item, null, text, false);
        }
    }
}
