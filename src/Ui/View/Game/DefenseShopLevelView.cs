/*
 * Shows a defence item's level and switches the item between its unlocked and locked looks. The
 * level comes from the item's descriptor for the player's level.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Ui.View.Game {

    public class DefenseShopLevelView : MonoBehaviour {

        public ShopItemCustomViewId customViewId;
        public Sprite normalSprite;
        public Sprite lockedSprite;

        public LevelStartView levelStartView;
        public Image itemImage;
        public Button purchaseButton;
        public Button lockedButton;
        public Text lockedText;

        public GameObject itemPurchaseLabelGameObject;
        public GameObject itemLockedLabelGameObject;

        public void UpdateView(ShopItem model, int playerLevel) {
            lockedText.text = ScriptLocalization.LOCKED;

            // The cast requires itemScriptableObject to be a DefenseItemDescriptor; any other type
            // throws InvalidCastException.
            DefenseItemDescriptor itemDescriptor = (DefenseItemDescriptor)model.itemScriptableObject;
            int itemLevel = itemDescriptor.GetItemLevel(playerLevel);

            levelStartView.ShowLevel(itemLevel);

            // A level above zero counts as unlocked, and zero or below as locked. The unlocked
            // branch changes only the locked label and locked button, so purchaseButton and the
            // purchase label keep their earlier state.
            if (itemLevel > 0) {
                // When no sprite is assigned, the image keeps its current sprite.
                itemImage.sprite = normalSprite == null ? itemImage.sprite : normalSprite;

                itemLockedLabelGameObject.SetActive(false);
                lockedButton.gameObject.SetActive(false);
            } else {
                purchaseButton.interactable = false;
                lockedButton.gameObject.SetActive(true);

                itemImage.sprite = lockedSprite == null ? itemImage.sprite : lockedSprite;

                itemPurchaseLabelGameObject.SetActive(false);
                itemLockedLabelGameObject.SetActive(true);
            }
        }

    }

}
