/*
 * Switches an upgrade button between its upgrade, locked and disabled states. Each method
 * activates exactly one of the three objects and fills the text that state shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class TowerUpgradeButtonView : MonoBehaviour
    {
        public Text priceText;
        public Text lockedText;

        public GameObject upgradeButton;
        public GameObject lockedButton;
        public GameObject disabledButton;

        public void ShowUpgradeButton(int price)
        {
            priceText.text = price.ToString();
            upgradeButton.SetActive(true);
            lockedButton.SetActive(false);
            disabledButton.SetActive(false);
        }

        public void ShowLockedButton(string lockedString)
        {
            lockedText.text = lockedString;
            upgradeButton.SetActive(false);
            lockedButton.SetActive(true);
            disabledButton.SetActive(false);
        }

        public void ShowDisabledButton()
        {
            upgradeButton.SetActive(false);
            lockedButton.SetActive(false);
            disabledButton.SetActive(true);
        }
    }
}
