/*
 * Fills the three target-order buttons (closest, strongest, weakest) for a tower. Closest is
 * always selectable. The other two are selectable once upgraded, purchasable at the next upgrade's
 * price, or locked.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game.Model;
using LORRETEC.Game;

namespace LORRETEC.Ui.View.Game
{
    public class TowerOrderPanelView : MonoBehaviour
    {
        public TowerOrderButtonView firstInLineView;
        public TowerOrderButtonView strongestView;
        public TowerOrderButtonView weakestView;

        public void UpdateView(bool isLocked, DefensiveTower defensiveTower)
        {
            var upgradableTower = defensiveTower.upgradableTower;

            firstInLineView.orderLabelText.text = TargetOrderSctrings.GetLocalizedString(TargetOrder.Closest);
            strongestView.orderLabelText.text = TargetOrderSctrings.GetLocalizedString(TargetOrder.Strongest);
            weakestView.orderLabelText.text = TargetOrderSctrings.GetLocalizedString(TargetOrder.Weakest);

            // Closest is passed as already upgraded, so it always shows Select.
            UpdateButtonView(true, firstInLineView, null, isLocked);
            UpdateButtonView(upgradableTower.IsTowerStrongestOrderUpgraded(), strongestView, 
                upgradableTower.GetNextUpgrade(TowerUpgradeType.TargetStrongestOrder), 
                isLocked);
            UpdateButtonView(upgradableTower.IsTowerWeakestOrderUpgraded(), weakestView, 
                upgradableTower.GetNextUpgrade(TowerUpgradeType.TargetWeakestOrder), 
                isLocked);
        }

        /// <summary>
        /// The order of checks matters: an owned upgrade shows Select even when locked. It shows
        /// Locked only when there is no next upgrade or the tower is locked, and otherwise offers
        /// the purchase at that upgrade's price.
        /// </summary>
        public void UpdateButtonView(bool upgraded, TowerOrderButtonView buttonView, BaseTowerUpgrade upgradeInfo, bool isLocked)
        {
            if (upgraded)
            {
                buttonView.ShowSelectButton(I2.Loc.ScriptLocalization.SELECT);
                return;
            }
            if (upgradeInfo == null || isLocked)
            {
                buttonView.ShowLockedButton(I2.Loc.ScriptLocalization.LOCKED);
                return;
            }
            buttonView.ShowPurchaseButton(upgradeInfo.upgradePrice);
        }
    }
}
