/*
 * Forwards taps from the listed touch listeners to a single action. It subscribes to each
 * listener's Tapped event while enabled and unsubscribes on disable. SetTappedAction replaces any
 * earlier action, and a tap with no action set does nothing.
 */
using System;
using LORRETEC.Game.Camera;

namespace LORRETEC.Game {
    public class WorldGround : UnityEngine.MonoBehaviour {
        public TouchListener[] touchListeners;

        private Action tappedAction;

        private void OnEnable() {
            for (int i = 0; i < this.touchListeners.Length; i++) {
                this.touchListeners[i].Tapped += this.TappedHandler;
            }
        }

        private void OnDisable() {
            for (int i = 0; i < this.touchListeners.Length; i++) {
                this.touchListeners[i].Tapped -= this.TappedHandler;
            }
        }

        public void SetTappedAction(Action tappedAction) {
            this.tappedAction = tappedAction;
        }

        private void TappedHandler(object sender, EventArgs e) {
            if (tappedAction != null)
                this.tappedAction();
        }
    }
}
