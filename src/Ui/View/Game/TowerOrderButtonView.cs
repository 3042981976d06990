/*
 * Switches a target-order button between its select, purchase and locked states. Each Show method
 * fills that state's text and activates exactly one of the three button objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class TowerOrderButtonView : MonoBehaviour
    {
        public Text orderLabelText;
        public Text lockedLabelText;
        public Text selectLabelText;
        public Text priceText;

        public GameObject selectButton;
        public GameObject purchaseButton;
        public GameObject lockedButton;

        public void ShowSelectButton(string selectString)
        {
            selectLabelText.text = selectString;
            selectButton.SetActive(true);
            purchaseButton.SetActive(false);
            lockedButton.SetActive(false);
        }

        public void ShowPurchaseButton(int price)
        {
            priceText.text = price.ToString();
            selectButton.SetActive(false);
            purchaseButton.SetActive(true);
            lockedButton.SetActive(false);
        }

        public void ShowLockedButton(string lockedString)
        {
            lockedLabelText.text = lockedString;
            selectButton.SetActive(false);
            purchaseButton.SetActive(false);
            lockedButton.SetActive(true);
        }
    }
}
