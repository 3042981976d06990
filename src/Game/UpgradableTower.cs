/*
 * Tracks a tower's upgrades and applies them to the DefensiveTower on the same object. Awake loads
 * the upgrade table for towerType and shows the visual parts of level 1. UpgradeTower asks
 * GetNextUpgrade whether the chosen kind has another step. If it does, it hides the current
 * level's parts, raises the overall level and that kind's own counter, applies any stat bonus, and
 * shows the new level's parts. The overall level counts every upgrade of every kind.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Model;

namespace LORRETEC.Game {
    [RequireComponent(typeof(DefensiveTower))]
    public class UpgradableTower : MonoBehaviour {
        
        [Serializable]
        public class UpgradeVisualParts {
            public GameObject[] parts;
        }
        
        public UpgradeVisualParts[] upgradesVisualParts;
        /// <summary>
        /// Awake reads this, so it must be set by the time Awake runs.
        /// </summary>
        [HideInInspector] public TowerType towerType;

        private DefensiveTower defensiveTower;
        private TowerUpgradesInfo upgrades;

        /// <summary>
        /// Starts at 1 and grows by one with each applied upgrade of any kind; it picks the visual
        /// parts entry.
        /// </summary>
        private int currentLevel = 1;

        /// <summary>
        /// Per-kind counters start at 0 and are passed to the upgrade table to pick the next step.
        /// The two targeting kinds count as upgraded only at exactly 1.
        /// </summary>
        private int targetStrongestOrderUpgradeLevel;
        private int targetWeakestOrderUpgradeLevel;
        private int damageUpgradeLevel;
        private int rangeUpgradeLevel;
        private int timeBetweenFireUpgradeLevel;


        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }

        private void Awake() {
            this.defensiveTower = this.GetComponent<DefensiveTower>();
            this.upgrades = this.DataManager.GetTowerDescriptor(towerType).upgradesInfo;
            this.UpdateVisualParts(currentLevel, true);
        }

        public bool IsTowerStrongestOrderUpgraded() {
            return targetStrongestOrderUpgradeLevel == 1;
        }

        public bool IsTowerWeakestOrderUpgraded()
        {
            return targetWeakestOrderUpgradeLevel == 1;
        }

        public int GetCurrentLevel()
        {
            return currentLevel;
        }

        /// <summary>
        /// Returns null when the table has no further step for this kind, or when the kind is not
        /// one handled here. UpgradeTower then does nothing.
        /// </summary>
        public BaseTowerUpgrade GetNextUpgrade(TowerUpgradeType upgradeType) {
            switch (upgradeType) {
                case TowerUpgradeType.TargetStrongestOrder:
                    return upgrades.GetNextUpgrade(upgradeType, targetStrongestOrderUpgradeLevel);
                case TowerUpgradeType.TargetWeakestOrder:
                    return upgrades.GetNextUpgrade(upgradeType, targetWeakestOrderUpgradeLevel);
                case TowerUpgradeType.Damage:
                    return upgrades.GetNextUpgrade(upgradeType, damageUpgradeLevel);
                case TowerUpgradeType.Range:
                    return upgrades.GetNextUpgrade(upgradeType, rangeUpgradeLevel);
                case TowerUpgradeType.TimeBetweenFire:
                    return upgrades.GetNextUpgrade(upgradeType, timeBetweenFireUpgradeLevel);
            }
            return null;
        }

        public void UpgradeTower(TowerUpgradeType upgradeType) {
            var nextUpgrade = GetNextUpgrade(upgradeType);

            if (nextUpgrade != null) {
                UpdateVisualParts(currentLevel, false);
                currentLevel++;

                switch (upgradeType) {
                    case TowerUpgradeType.TargetStrongestOrder:
                        targetStrongestOrderUpgradeLevel++;
                        break;
                    case TowerUpgradeType.TargetWeakestOrder:
                        targetWeakestOrderUpgradeLevel++;
                        break;
                    case TowerUpgradeType.Damage:
                        // The cast throws InvalidCastException if the table returns an upgrade of
                        // another class for this kind.
                        TowerUpgradeDamage towerUpgradeDamage = (TowerUpgradeDamage)nextUpgrade;
                        defensiveTower.weapon.damagePerShot += towerUpgradeDamage.damagePerShotBonus;
                        damageUpgradeLevel++;
                        break;
                    case TowerUpgradeType.Range:
                        TowerUpgradeRange towerUpgradeRange = (TowerUpgradeRange)nextUpgrade;
                        defensiveTower.attackRange += towerUpgradeRange.attackRangeBonus;
                        rangeUpgradeLevel++;
                        // The radius is updated after the bonus is added, so it receives the new
                        // range.
                        defensiveTower.radius.SetRange(defensiveTower.attackRange);
                        break;
                    case TowerUpgradeType.TimeBetweenFire:
                        TowerUpgradeTimeBetweenFire towerUpgradeTimeBetweenFire = (TowerUpgradeTimeBetweenFire)nextUpgrade;
                        defensiveTower.weapon.frequency += towerUpgradeTimeBetweenFire.attackFrequencyBonus;
                        timeBetweenFireUpgradeLevel++;
                        // This runs after the frequency is raised, so it sees the new value.
                        defensiveTower.weapon.InitializeAnimator();
                        break;
                    default:
                        break;
                }

                UpdateVisualParts(currentLevel, true);
            }
        }

        /// <summary>
        /// Uses entry level - 1 and falls back to the last entry for higher levels. With three
        /// entries, level 2 uses index 1 and level 5 uses index 2. Past the last entry, the hide
        /// and show calls in UpgradeTower hit the same entry, so it stays visible.
        /// </summary>
        private void UpdateVisualParts(int level, bool isVisible) {
            if (upgradesVisualParts == null || upgradesVisualParts.Length == 0)
                return;

            // Zabezpieczenie przed wyjściem poza tablicę
            var index = (upgradesVisualParts.Length > level - 1 ? level - 1 : upgradesVisualParts.Length - 1);

            foreach (var part in upgradesVisualParts[index].parts) {
                part.SetActive(isVisible);
            }
        }
    }
}
