/*
 * Forwards presses on a care package shop item to one caller-supplied action, together with the
 * item's reward type. The main and OK buttons pass true and cancel passes false. Nothing happens
 * when no action is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Ui.View.Game {
    public class CarePackageShopItemView : MonoBehaviour {

        public const string K_FOCUS = "focus";

        public CarePackageRewardType rewardType;
        public Text amountText;
        public Text labelText;
        public Text earnText;

        public Button button;

        public GameObject itemEarnLabelGameObject;
        public GameObject itemUseConfirmationObject;

        public Animator animator;

        /// <summary>
        /// The bool tells the handler whether the press confirms or cancels the use of rewardType.
        /// </summary>
        public Action<CarePackageRewardType, bool> buttonUseAction;

        public void OnButtonPressEvent() {
            if (buttonUseAction != null) {
                buttonUseAction(rewardType, true);
            }
        }

        public void OnButtonOkPressEvent() {
            if (buttonUseAction != null) {
                buttonUseAction(rewardType, true);
            }
        }

        public void OnButtonCancelPressEvent() {
            if (buttonUseAction != null) {
                buttonUseAction(rewardType, false);
            }
        }
       
    }

}
