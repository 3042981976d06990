/*
 * Fills a tower's upgrade panel with localized labels, rounded stats and the state of its three
 * upgrade buttons. UpdateView reads everything from the DefensiveTower it is given, so it must be
 * called again whenever the tower or the lock state changes. For each upgrade type it asks the
 * tower for the next upgrade and passes the result to UpdateUpgradeButton. That method chooses the
 * locked, priced or disabled look for the matching TowerUpgradeButtonView.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game;
using LORRETEC.Game.Model;

namespace LORRETEC.Ui.View.Game
{
    public class TowerUpgradePanelView : MonoBehaviour
    {
        /// <summary>
        /// Highest fire frequency still shown as a number; any higher frequency shows the infinity
        /// icon instead.
        /// </summary>
        public const int MAX_DISPLAYED_FIRE_FREQUENCY = 5;
    
        public Text damagePerSecondLabelText;
        public Text damagePerSecondNumberText;

        public Text damageLabelText;
        public Text damageNumberText;
        
        public Text rangeLabelText;
        public Text rangeNumberText;

        public Text fireSpeedLabelText;
        public Text fireSpeedNumberText;
        
        public Image infinityIcon;
        
        public TowerUpgradeButtonView damageButtonView;
        public TowerUpgradeButtonView rangeButtonView;
        public TowerUpgradeButtonView fireSpeedButtonView;
        
        public Text changeOrderButtonText;
        public Text currentOrderLabelText;

        public void UpdateView(bool isLocked, DefensiveTower defensiveTower)
        {
            damagePerSecondLabelText.text = I2.Loc.ScriptLocalization.DMG_SEC;
            // Damage per second is damage times frequency, rounded to the nearest int: damage 12.4
            // at frequency 2 gives 24.8, shown as 25.
            damagePerSecondNumberText.text = Mathf.RoundToInt(defensiveTower.weapon.GetDamage() * defensiveTower.weapon.frequency).ToString();
            damageLabelText.text = I2.Loc.ScriptLocalization.DMG;
            damageNumberText.text = Mathf.RoundToInt(defensiveTower.weapon.GetDamage()).ToString();
            rangeLabelText.text = I2.Loc.ScriptLocalization.RANGE;
            rangeNumberText.text = defensiveTower.attackRange.ToString();
            fireSpeedLabelText.text = I2.Loc.ScriptLocalization.FIRE_SPEED;
            
            // A frequency of exactly 5 still shows "5.00"; 5.2 hides the number and shows the
            // infinity icon. Both objects are toggled each time so a view reused for another tower
            // never shows both.
            if(defensiveTower.weapon.frequency <= MAX_DISPLAYED_FIRE_FREQUENCY)
            {
                fireSpeedNumberText.gameObject.SetActive(true);
                infinityIcon.gameObject.SetActive(false);
                fireSpeedNumberText.text = defensiveTower.weapon.frequency.ToString("0.00");
            }
            else
            {
                fireSpeedNumberText.gameObject.SetActive(false);
                infinityIcon.gameObject.SetActive(true);
            }

            currentOrderLabelText.text = TargetOrderSctrings.GetLocalizedString(defensiveTower.Order);
            changeOrderButtonText.text = I2.Loc.ScriptLocalization.CHANGE;
            
            // A null next upgrade means that upgrade type has no further level, which
            // UpdateUpgradeButton shows as a disabled button.
            UpdateUpgradeButton(isLocked, defensiveTower.upgradableTower.GetNextUpgrade(TowerUpgradeType.Damage), damageButtonView);
            UpdateUpgradeButton(isLocked, defensiveTower.upgradableTower.GetNextUpgrade(TowerUpgradeType.Range), rangeButtonView);
            UpdateUpgradeButton(isLocked, defensiveTower.upgradableTower.GetNextUpgrade(TowerUpgradeType.TimeBetweenFire), fireSpeedButtonView);
        }
        
        private void UpdateUpgradeButton(bool isLocked, BaseTowerUpgrade upgrade, TowerUpgradeButtonView buttonView)
        {
            // Lock only matters when an upgrade exists; with no upgrade the button is disabled
            // whether locked or not.
            if(upgrade != null)
            {
                if(isLocked)
                {
                    buttonView.ShowLockedButton(I2.Loc.ScriptLocalization.LOCKED);
                }
                else
                {
                    buttonView.ShowUpgradeButton(upgrade.upgradePrice);
                }
            }
            else
            {
                buttonView.ShowDisabledButton();
            }
        }
    }
}
