/*
 * Shows the menu of a selected tower, with the upgrade or target-order panel plus a sell button
 * priced from the tower. Passing null hides the menu and resets it to the upgrade panel. The two
 * tap handlers switch panels while keeping the menu visible.
 */
using UnityEngine;
using LORRETEC.Game;
using LORRETEC.ScriptableObjects;
using I2.Loc;
using LORRETEC.Game.Model;

namespace LORRETEC.Ui.View.Game
{
    public class TowerUpgradeMenuView : MonoBehaviour
    {
        public TowerUpgradePanelView towerUpgradePanelView;
        public TowerOrderPanelView towerOrderPanelView;
        public SellButtonView sellButton;
        
        /// <summary>
        /// Picks which of the two panels SetVisability shows.
        /// </summary>
        private bool orderPanelActivated = false;

        public void SetData(DefensiveTower defensiveTower, int playerLevel)
        {
            if(defensiveTower == null)
            {
                SetVisability(false);
                this.orderPanelActivated = false;
                return;
            }
            SetVisability(true);

            // Upgrades are locked while the player's level is below the tower's current level.
            bool isLocked = playerLevel < defensiveTower.upgradableTower.GetCurrentLevel();
            towerUpgradePanelView.UpdateView(isLocked, defensiveTower);
            towerOrderPanelView.UpdateView(isLocked, defensiveTower);

            sellButton.sellText.text = ScriptLocalization.SELL;
            sellButton.sellCostText.text = defensiveTower.GetSellPrice().ToString();
        }

        public void ShowTowerUpgradePanelViewButtonTapped()
        {
            this.orderPanelActivated = false;
            SetVisability(true);
        }

        public void ShowTowerOrderPanelViewButtonTapped()
        {
            this.orderPanelActivated = true;
            SetVisability(true);
        }

        /// <summary>
        /// Only one of the two panels is active at a time, and the choice follows
        /// orderPanelActivated even while the whole menu is hidden.
        /// </summary>
        private void SetVisability(bool isVisible)
        {
            gameObject.SetActive(isVisible);
            sellButton.gameObject.SetActive(isVisible);
            towerUpgradePanelView.gameObject.SetActive(!this.orderPanelActivated);
            towerOrderPanelView.gameObject.SetActive(this.orderPanelActivated);
        }
    }
}
