/*
 * Describes what a tower can buy: two one-off target order upgrades switched on by flags, and
 * three ordered arrays of stat upgrades. In each array the element at index n is the step bought
 * from level n. Every upgrade carries a price and reports its kind through GetTowerUpgradeType, so
 * callers can handle them as BaseTowerUpgrade. TowerUpgradesInfo answers what the next step of a
 * kind is and how many levels the deepest kind reaches.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Model
{
    /// <summary>
    /// Common base that lets GetNextUpgrade return any kind; each subclass ties itself to exactly
    /// one TowerUpgradeType value.
    /// </summary>
    public abstract class BaseTowerUpgrade
    {
        public int upgradePrice;

        public abstract TowerUpgradeType GetTowerUpgradeType();
    }

    [System.Serializable]
    public class TowerUpgradeDamage : BaseTowerUpgrade
    {
        public float damagePerShotBonus;

        public override TowerUpgradeType GetTowerUpgradeType()
        {
            return TowerUpgradeType.Damage;
        }
    }

    [System.Serializable]
    public class TowerUpgradeRange : BaseTowerUpgrade
    {
        public float attackRangeBonus;

        public override TowerUpgradeType GetTowerUpgradeType()
        {
            return TowerUpgradeType.Range;
        }
    }

    [System.Serializable]
    public class TowerUpgradeTargetWeakestOrder : BaseTowerUpgrade
    {
        public bool isAvailible;

        public override TowerUpgradeType GetTowerUpgradeType()
        {
            return TowerUpgradeType.TargetWeakestOrder;
        }
    }

    [System.Serializable]
    public class TowerUpgradeTargetStrongestOrder : BaseTowerUpgrade
    {
        public bool isAvailible;

        public override TowerUpgradeType GetTowerUpgradeType()
        {
            return TowerUpgradeType.TargetStrongestOrder;
        }
    }

    [System.Serializable]
    public class TowerUpgradeTimeBetweenFire : BaseTowerUpgrade
    {
        public float attackFrequencyBonus;

        public override TowerUpgradeType GetTowerUpgradeType()
        {
            return TowerUpgradeType.TimeBetweenFire;
        }
    }

    [System.Serializable]
    public class TowerUpgradesInfo
    {
        public TowerUpgradeTargetWeakestOrder towerUpgradeTargetWeakestOrder;
        public TowerUpgradeTargetStrongestOrder towerUpgradeTargetStrongestOrder;
        public TowerUpgradeDamage[] damageUpgrades;
        public TowerUpgradeRange[] rangeUpgrades;
        public TowerUpgradeTimeBetweenFire[] timeBetweenFireUpgrades;

        /// <summary>
        /// Counts the available target order upgrades, 0 to 2, then takes the largest of that count
        /// and the three array lengths. The two order upgrades add together, but the arrays are not
        /// summed. Example: both orders available with three damage, one range and no fire-rate
        /// upgrades gives max(2, 3, 1, 0) = 3.
        /// </summary>
        public int MaxUpgradeLevel()
        {
            var result = 0;
            if (towerUpgradeTargetWeakestOrder.isAvailible)
            {
                result++;
            }

            if (towerUpgradeTargetStrongestOrder.isAvailible)
            {
                result++;
            }

            result = Mathf.Max(result, UpgradeCount(damageUpgrades));
            result = Mathf.Max(result, UpgradeCount(rangeUpgrades));
            result = Mathf.Max(result, UpgradeCount(timeBetweenFireUpgrades));
            return result;
        }

        /// <summary>
        /// The level indexes the arrays directly. With three damage upgrades, level 0 returns
        /// damageUpgrades[0], level 2 returns damageUpgrades[2], and level 3 or more returns null.
        /// A target order upgrade is offered only at level 0 and only if its flag is set.
        /// </summary>
        public BaseTowerUpgrade GetNextUpgrade(TowerUpgradeType towerUpgrade, int currentUpgradeLevel)
        {
            switch (towerUpgrade)
            {
                case TowerUpgradeType.TargetStrongestOrder:
                    return towerUpgradeTargetStrongestOrder.isAvailible && currentUpgradeLevel == 0 ? towerUpgradeTargetStrongestOrder : null;
                case TowerUpgradeType.TargetWeakestOrder:
                    return towerUpgradeTargetWeakestOrder.isAvailible && currentUpgradeLevel == 0 ? towerUpgradeTargetWeakestOrder : null;
                case TowerUpgradeType.Damage:
                    return UpgradeCount(damageUpgrades) > currentUpgradeLevel ? damageUpgrades[currentUpgradeLevel] : null;
                case TowerUpgradeType.Range:
                    return UpgradeCount(rangeUpgrades) > currentUpgradeLevel ? rangeUpgrades[currentUpgradeLevel] : null;
                case TowerUpgradeType.TimeBetweenFire:
                    return UpgradeCount(timeBetweenFireUpgrades) > currentUpgradeLevel ? timeBetweenFireUpgrades[currentUpgradeLevel] : null;
            }

            // Null means no further upgrade of that kind, and is also returned for upgrade types
            // with no case.
            return null;
        }

        /// <summary>
        /// A null array counts as empty. Typed arrays such as TowerUpgradeDamage[] reach this
        /// parameter through array covariance, and only Length is read.
        /// </summary>
        private int UpgradeCount(BaseTowerUpgrade[] upgrades)
        {
            if (upgrades == null)
            {
                return 0;
            }

            return upgrades.Length;
        }
    }
}
