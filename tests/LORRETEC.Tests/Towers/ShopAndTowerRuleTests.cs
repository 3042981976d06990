/*
 * Drives the shop and tower rules through a loaded level: each test builds a world, changes
 * descriptor prices or upgrade tables, then presses the same views and gestures a player would.
 * Asset edits go through the `assets` callback or happen before `LoadLevel`, so the level starts
 * from the edited values. Gold is checked after every step as start gold minus what was paid.
 * Price rises, the one-item confirmation rule, upgrade costs and the selling refund cap are
 * covered here. Shop flows and tower jobs are in TowerJobTests.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Game;
using LORRETEC.Game.Model;
using LORRETEC.Tests.Level;
using LORRETEC.Behaviors;
using LORRETEC.Ui.View.Game;
using static LORRETEC.Tests.Level.LevelWorld;
using static LORRETEC.Tests.Towers.TowerJobTests;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Towers
{
    /// <summary>The rules of buying, placing, upgrading and selling.</summary>
    public class ShopAndTowerRuleTests
    {
        /// <summary>
        /// The cases put a cap on the next price: a tower at 100 becomes 115 and an item at 50
        /// becomes 60, but from 9000 and 900 the next price is 9999 and 999.
        /// </summary>
        [Theory]
        [InlineData(true, 100, 115)]
        [InlineData(true, 9000, 9999)]
        [InlineData(false, 50, 60)]
        [InlineData(false, 900, 999)]
        public void PriceRisesAfterEachPurchaseUpToItsCap(bool tower, int price, int next)
        {
            // The world is disposed when the test returns, so each case starts from a fresh scene.
            using var test = new TestWorld();
            // 20000 start gold covers the 9000 case; this world is built by hand because the price
            // must change before the level loads.
            LevelWorld world = Prepare(w => { w.WithArmory(); w.StartGold = 20000; });
            ScriptableObject item = tower ? world.Tower : world.HealthItem;
            if (tower) world.Tower.price = price; else world.HealthItem.price = price;
            // Level 2 is used because the level-one free first price, tested below for the bell,
            // would change the expected gold.
            world.LoadLevel(GameModeType.Campaign, 2, GameDifficultyType.Easy);

            world.Buy(item);
            // Exactly the old price is taken, e.g. 20000 - 9000 = 11000.
            Assert.Equal(20000 - price, world.Controller.Gold);
            Assert.Equal(next, world.Offer(item).price);
        }

        /// <summary>
        /// Feeding the shop a null item list and then updating the view must rebuild it with the
        /// same count and leave no stray item views in the scene.
        /// </summary>
        [Fact]
        public void ShopIsBuiltAgainAfterAnUpdateWithNoItems()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            int count = world.Controller.ShopItems.Count;

            world.Shop.UpdateDefenseShopViews(null, world.Controller.CurrentCarePackage, false, 100, 0, 1, true);
            // Frame steps let the rebuild settle before the views are counted.
            Engine.Step(1f / 30f);
            world.View.UpdateView();
            Engine.Step(1f / 30f);

            Assert.Equal(count, world.Shop.defenseShopItemViews.Count(v => v != null));
            // Counting scene objects as well catches duplicate views that are missing from the
            // list.
            Assert.Equal(count, Object.FindObjectsOfType<DefenseShopItemView>().Length);
        }

        /// <summary>
        /// On level 1 the bell's first purchase is free (0, next 35); on level 2 it costs 35 at
        /// once and then 42.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 35)]
        [InlineData(2, 35, 42)]
        public void ItemFreeOnLevelOneCostsItsPriceAfterTheFirstPurchase(int level, int first, int next)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(level: level);
            Assert.Equal(first, world.Offer(world.Bell).price);
            world.Buy(world.Bell);
            // Armory starts with 750 gold, so this is 750 on level 1 and 715 on level 2.
            Assert.Equal(750 - first, world.Controller.Gold);
            Assert.Equal(next, world.Offer(world.Bell).price);
        }

        /// <summary>
        /// Pressing a second item takes the pending confirmation away from the first. Confirming
        /// later checks gold again: 750 - 100 for the tower - 300 for the upgrade leaves 350, which
        /// does not buy the beaker.
        /// </summary>
        [Fact]
        public void OnlyOneItemAwaitsConfirmationAndItsGoldIsCheckedAgain()
        {
            using var test = new TestWorld();
            // A single 300-gold damage upgrade is set so the gold falls below the beaker's price
            // before OK is pressed.
            LevelWorld world = Armory(assets: w => w.Tower.upgradesInfo.damageUpgrades = new[] { new TowerUpgradeDamage { upgradePrice = 300 } });
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            world.ItemView(world.Laser).OnButtonPressEvent();
            world.ItemView(world.Beaker).OnButtonPressEvent();
            Assert.Equal(CanBuy, world.Offer(world.Laser).status);
            Assert.Equal(ShopItemStatusType.ConfirmPurchasing, world.Offer(world.Beaker).status);

            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
            world.View.TowerUpgradeDamageButtonTapped();
            world.ItemView(world.Beaker).OnButtonOkPressEvent();
            Assert.Equal(350, world.Controller.Gold);
            // The beaker stays pending rather than being bought or reset.
            Assert.Equal(ShopItemStatusType.ConfirmPurchasing, world.Offer(world.Beaker).status);
        }

        /// <summary>
        /// Each point is on the square taken by the first tower or on one too incomplete to build
        /// on. The drop must be refused and the bought tower must stay in the shop.
        /// </summary>
        [Theory]
        [InlineData(0.171f, 1.171f)]
        [InlineData(0.513f, 1.171f)]
        [InlineData(-1f, -1.5f)]
        public void TowerIsNotBuiltOnATakenOrIncompleteSquare(float x, float z)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.PlaceTower(world.Tower, SquareA);
            // A frame lets the first placement settle before the second purchase.
            Engine.Step(1f / 30f);

            world.Buy(world.Tower);
            world.DragFromShop(world.Tower, new Vector3(x, 0, z));
            Engine.Step(1f / 30f);
            Assert.Single(Object.FindObjectsOfType<DefensiveTower>());
            Assert.Equal(ShopItemStatusType.Purchased, world.Offer(world.Tower).status);
            // 750 - 100 - 115 = 535: both payments stand and nothing is refunded for the refused
            // drop.
            Assert.Equal(535, world.Controller.Gold);
        }

        [Fact]
        public void TowerWithNoVisualUpgradePartsIsBuiltAndUpgraded()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(assets: w =>
            {
                // An empty visual-parts array must not stop the upgrade from being applied.
                w.Tower.movableTowerPrefab.defensiveTowerScript.upgradableTower.upgradesVisualParts = new UpgradableTower.UpgradeVisualParts[0];
                w.Tower.upgradesInfo.damageUpgrades = new[] { new TowerUpgradeDamage { upgradePrice = 50, damagePerShotBonus = 5 } };
            });
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
            world.View.TowerUpgradeDamageButtonTapped();

            // Level goes from 1 to 2 after the single damage upgrade.
            Assert.Equal(2, tower.upgradableTower.GetCurrentLevel());
        }

        /// <summary>
        /// A dragged tower is not placeable off the grid. Releasing it there returns it to its old
        /// square, marks that square taken again and re-enables it.
        /// </summary>
        [Fact]
        public void MovedTowerDroppedOffTheGridGoesBackToItsSquare()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            Engine.Step(1f / 30f);

            tower.GetComponent<LongPressGesture>().SimulateLongPress(ScreenAt(SquareA));
            tower.GetComponent<TransformGesture>().SimulateTransform(ScreenAt(new Vector3(-3, 0, 3)));
            Assert.False(tower.GetComponent<MovableTower>().IsAvailableForPlacing);
            tower.GetComponent<ReleaseGesture>().SimulateRelease(ScreenAt(new Vector3(-3, 0, 3)));
            Assert.Same(tower, TowerAt(SquareA));
            Assert.Equal(4, world.Taken(SquareA));
            Assert.True(tower.enabled);
        }

        /// <summary>
        /// Every upgrade kind costs its own price, from 30 to 70 gold. The last case has 120 gold,
        /// which leaves 20 after the tower, below the 50-gold damage price, so nothing changes and
        /// damage stays at its base of 10.
        /// </summary>
        [Theory]
        [InlineData(TowerUpgradeType.Damage, 750, 50, 15f)]
        [InlineData(TowerUpgradeType.Range, 750, 60, 3f)]
        [InlineData(TowerUpgradeType.TimeBetweenFire, 750, 70, 3f)]
        [InlineData(TowerUpgradeType.TargetStrongestOrder, 750, 30, 1f)]
        [InlineData(TowerUpgradeType.TargetWeakestOrder, 750, 40, 1f)]
        [InlineData(TowerUpgradeType.Damage, 120, 0, 10f)]
        public void EachUpgradeChangesItsStatForItsPriceWhenGoldAllows(TowerUpgradeType type, int gold, int paid, float stat)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.StartGold = gold, w => w.Tower.upgradesInfo = new TowerUpgradesInfo
            {
                damageUpgrades = new[] { new TowerUpgradeDamage { upgradePrice = 50, damagePerShotBonus = 5 } },
                rangeUpgrades = new[] { new TowerUpgradeRange { upgradePrice = 60, attackRangeBonus = 1 } },
                timeBetweenFireUpgrades = new[] { new TowerUpgradeTimeBetweenFire { upgradePrice = 70, attackFrequencyBonus = 1 } },
                towerUpgradeTargetStrongestOrder = new TowerUpgradeTargetStrongestOrder { upgradePrice = 30, isAvailible = true },
                towerUpgradeTargetWeakestOrder = new TowerUpgradeTargetWeakestOrder { upgradePrice = 40, isAvailible = true }
            });
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));

            // The default arm stands for the weakest-order upgrade.
            Action tap = type switch
            {
                TowerUpgradeType.Damage => world.View.TowerUpgradeDamageButtonTapped,
                TowerUpgradeType.Range => world.View.TowerUpgradeRangeButtonTapped,
                TowerUpgradeType.TimeBetweenFire => world.View.TowerUpgradeTimeBetweenFireButtonTapped,
                TowerUpgradeType.TargetStrongestOrder => world.View.TowerUpgradeTargetOrderStrongestButtonTapped,
                _ => world.View.TowerUpgradeTargetOrderWeakestButtonTapped
            };
            tap();
            // A short fight lets the upgrade take effect in play before the stats are read.
            Fight(0.5f);

            Animator animator = tower.weapon.weaponTowerAnimator;
            // The shoot state is entered by hand so the animator's shoot_speed value is set before
            // it is read.
            animator.GetBehaviour<TowerShootBehaviour>().OnStateEnter(animator, default, 0);
            Assert.Equal(stat, type switch
            {
                TowerUpgradeType.Damage => tower.weapon.damagePerShot,
                TowerUpgradeType.Range => tower.radius.transform.localScale.x / 2,
                TowerUpgradeType.TimeBetweenFire => animator.GetFloat("shoot_speed"),
                TowerUpgradeType.TargetStrongestOrder => tower.upgradableTower.IsTowerStrongestOrderUpgraded() ? 1 : 0,
                _ => tower.upgradableTower.IsTowerWeakestOrderUpgraded() ? 1 : 0
            });
            // For the range case: 750 - 100 - 60 = 590; for the 120-gold case: 120 - 100 - 0 = 20.
            Assert.Equal(gold - 100 - paid, world.Controller.Gold);
            // The tower's total price includes upgrades, e.g. 100 + 50 = 150.
            Assert.Equal(100 + paid, tower.TotalTowerPrice);
            Assert.Equal(paid > 0 ? 2 : 1, tower.upgradableTower.GetCurrentLevel());
        }

        /// <summary>
        /// The refund is a quarter of the price, capped: 100 gives 25; 9000 would give 2250, but
        /// 999 is paid.
        /// </summary>
        [Theory]
        [InlineData(100, 25)]
        [InlineData(9000, 999)]
        public void SellingReturnsAQuarterOfTheSpentGoldAtMost999AndFreesTheSquare(int price, int refund)
        {
            using var test = new TestWorld();
            LevelWorld world = Prepare(w => { w.WithArmory(); w.StartGold = 10000; });
            world.Tower.price = price;
            world.LoadLevel(GameModeType.Campaign, 2, GameDifficultyType.Easy);
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);

            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
            world.View.SellTowerButtonTapped();
            // For 9000: 10000 - 9000 + 999 = 1999.
            Assert.Equal(10000 - price + refund, world.Controller.Gold);
            Assert.Equal(0, world.Taken(SquareA));
            // Selling also clears the selection.
            Assert.Null(world.Controller.SelectedTower);
        }
    }
}
