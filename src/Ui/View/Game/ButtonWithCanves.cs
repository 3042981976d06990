/*
 * Enables the referenced canvas together with this component and disables it with it, so the
 * canvas only draws while the component is on.
 */
using UnityEngine;

namespace LORRETEC.Ui.View.Game {

    public class ButtonWithCanves : MonoBehaviour {

        public Canvas buttonCanvas;

        private void OnEnable() {
            buttonCanvas.enabled = true;
        }

        private void OnDisable() {
            buttonCanvas.enabled = false;
        }

    }

}
