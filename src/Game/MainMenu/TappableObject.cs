/*
 * Forwards taps reported by the required TouchListener to a single action supplied through
 * SetTapHandler, listening only while the component is enabled.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Camera;

namespace LORRETEC.Game.MainMenu
{
    [RequireComponent(typeof(TouchListener))]
    public class TappableObject : MonoBehaviour
    {
        private TouchListener touchListener;
        Action tappedAction;

        private void Awake()
        {
            touchListener = GetComponent<TouchListener>();
        }

        private void OnEnable()
        {
            touchListener.Tapped += TappedHandler;
        }

        private void OnDisable()
        {
            touchListener.Tapped -= TappedHandler;
        }

        /// <summary>
        /// Replaces any earlier handler; passing null stops taps from doing anything.
        /// </summary>
        public void SetTapHandler(Action tappedAction)
        {
            this.tappedAction = tappedAction;
        }

        private void TappedHandler(object sender, EventArgs e)
        {
            // Taps arriving before a handler is set are ignored.
            if (tappedAction != null)
            {
                tappedAction();
            }
        }
    }
}
