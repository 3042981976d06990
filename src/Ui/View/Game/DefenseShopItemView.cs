/*
 * Forwards a shop item's button presses to caller-supplied actions, passing itemIndex so one
 * handler can serve every item. The main and OK buttons both call buttonPressAction, cancel calls
 * buttonCancelPurchaseItemAction and info calls buttonInfoAction. Actions that are not set are
 * skipped.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Ui.View.Game {

    public class DefenseShopItemView : MonoBehaviour {

        /// <summary>
        /// This is the only value handlers receive, so it must be the index the caller uses to find
        /// the item.
        /// </summary>
        public int itemIndex;

        public Button button;
        public Image itemImage;
        public GameObject infoButtonGameObject;
        public GameObject itemPurchaseLabelGameObject;
        public GameObject itemPlacementLabelGameObject;
        public GameObject itemPurchaseConfirmationObject;
        public Text priceText;
        public Text placeText;
        
        public ShopItemInstaller shopItemInstaller;

        public Action<int> buttonPressAction;
        public Action<int> buttonCancelPurchaseItemAction;
        public Action<int> buttonInfoAction;

        public void OnButtonPressEvent() {
            if (buttonPressAction != null) {
                buttonPressAction(itemIndex);
            }
        }

        public void OnButtonOkPressEvent() {
            if (buttonPressAction != null) {
                buttonPressAction(itemIndex);
            }
        }

        public void OnButtonCancelPressEvent() {
            if (buttonCancelPurchaseItemAction != null) {
                buttonCancelPurchaseItemAction(itemIndex);
            }
        }

        public void OnButtonInfoPressEvent() {
            if (buttonInfoAction != null) {
                buttonInfoAction(itemIndex);
            }
        }

    }

}
