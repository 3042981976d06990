/*
 * Keeps a health and shield bar over a unit by registering an in-game UI object with the shared
 * manager, and fills its controls from values the caller passes in. SetUp creates that object.
 * Enabling or disabling the component attaches or detaches it, and offset changes before SetUp are
 * ignored.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.Scene {

    public class UnitHealthBar : MonoBehaviour {

        public UnitHealthBarView unitHealthBarView;

        private InGameUiObject inGameUiObject;

        private InGameUiObjectsManager InGameUiObjectsManager {
            get { return GameManager.Instance.InGameUiObjectsManager; }
        }

        public void OnEnable() {
            Attach();
        }

        public void OnDisable() {
            Detach();
        }

        public void SetUp(Transform sceneObjectTransform, Vector3 vOffset) {
            Detach();

            inGameUiObject = InGameUiObjectsManager.CreateInGameUiObject(transform, sceneObjectTransform, vOffset, Vector3.one);
            Attach();
        }

        /// <summary>
        /// Values go straight into the controls, so they must fit the range those controls use. The
        /// shield control is hidden when there is no shield, but its value is still written.
        /// </summary>
        public void UpdateView(float health, float energy, bool isShieldExist) {
            unitHealthBarView.health.value = health;
            unitHealthBarView.shield.value = energy;

            unitHealthBarView.shield.gameObject.SetActive(isShieldExist);
        }

        /// <summary>
        /// Only the offset changes, so the bar keeps tracking the same scene object.
        /// </summary>
        public void UpdateOffset(Vector3 vOffset) {
            if (inGameUiObject != null) {
                inGameUiObject.vOffset = vOffset;
            }
        }

        private void Detach() {
            if (inGameUiObject != null) {
                InGameUiObjectsManager.DetachInGameUiObject(inGameUiObject);
            }
        }

        private void Attach() {
            if (inGameUiObject != null) {
                InGameUiObjectsManager.AttachInGameUiObject(inGameUiObject);
            }
        }

    }

}
