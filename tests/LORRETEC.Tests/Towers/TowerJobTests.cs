/*
 * Walks each tower, shop and defence-item job through a running level, mostly from `Armory()` with
 * 750 gold, using the shop views, touch gestures and frame steps in the order the game expects.
 * Typical paths: buy an item, confirm it, drag it from its shop view onto the grid, then start a
 * wave and let `Fight` or `Engine.Run` play it out. Gold totals are traced as prices paid from the
 * start gold. The `CanBuy` constant is also imported by ShopAndTowerRuleTests.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;
using LORRETEC.Tests.Level;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.View.Game;
using static LORRETEC.Tests.Level.LevelWorld;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Towers
{
    /// <summary>One test per job of the towers, the shop and the defence items, each through the level as the game runs it.</summary>
    public class TowerJobTests
    {
        /// <summary>
        /// A short name for the purchasable status, shared with ShopAndTowerRuleTests through its
        /// static import.
        /// </summary>
        internal const ShopItemStatusType CanBuy = ShopItemStatusType.СanBePurchased;

        /// <summary>
        /// The shop shows the backpack first, then towers and items in a fixed order. Sale prices
        /// apply to the laser and the glue only, and the bell is free on level 1. With 120 gold the
        /// 300-gold cell cannot even reach confirmation, while the 120-gold laser can.
        /// </summary>
        [Fact]
        public void ShopListsBackpackTowersAndAllowedItemsSortedAtSaleAndFreePrices()
        {
            using var test = new TestWorld();
            LevelWorld world = Prepare(w => { w.WithArmory(); w.StartGold = 120; });
            // The sale marks only the laser and the glue, and expires a day after now, so it is
            // active while the level loads.
            world.PlayerData.gameplayEvents.itemsSale = new DefenseItemsSaleGameplayEvent
            {
                status = GameplayEventStatusType.Active,
                expirationTime = DateTime.UtcNow.AddDays(1),
                saleTowers = Enum.GetValues(typeof(TowerType)).Cast<TowerType>().ToDictionary(t => t, t => t == TowerType.Laser),
                saleItems = Enum.GetValues(typeof(PowerItemId)).Cast<PowerItemId>().ToDictionary(i => i, i => i == PowerItemId.Glue),
                value = 0.4f,
                valueType = DefenseItemsSaleGameplayEvent.SaleValueOffType.Percent
            };
            world.LoadLevel(GameModeType.Campaign, 1, GameDifficultyType.Easy);

            var items = world.Controller.ShopItems;
            Assert.Equal(new[] { "Backpack", "Pencil", "Laser", "Cell", "Beaker", "Glue", "Tacks", "Barrier", "SchoolBell", "FirstAid", "TowerPower" },
                items.Select(i => i.itemScriptableObject?.name ?? "Backpack"));
            Assert.Equal(new[] { 0, 100, 120, 300, 400, 18, 20, 40, 0, 50, 60 }, items.Select(i => i.price));
            // Each view's price label must show the same number as the offer.
            Assert.Equal(items.Select(i => i.price.ToString()), world.Shop.defenseShopItemViews.Select(v => v.priceText.text));

            // 300 is above the 120 gold, so the press leaves the cell purchasable and hides the
            // confirmation.
            world.ItemView(world.Cell).OnButtonPressEvent();
            Assert.Equal(CanBuy, world.Offer(world.Cell).status);
            Assert.False(world.ItemView(world.Cell).itemPurchaseConfirmationObject.activeSelf);
            world.ItemView(world.Laser).OnButtonPressEvent();
            Assert.Equal(ShopItemStatusType.ConfirmPurchasing, world.Offer(world.Laser).status);
        }

        /// <summary>
        /// Pressing only opens the confirmation, and cancelling reverts it without charge. A
        /// confirmed buy takes 100 of 750, raises the next price to 115, updates the label and
        /// shows the placement hint.
        /// </summary>
        [Fact]
        public void BuyingTakesTheGoldOnConfirmationAndRaisesTheNextPrice()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            DefenseShopItemView view = world.ItemView(world.Tower);

            view.OnButtonPressEvent();
            Assert.Equal(ShopItemStatusType.ConfirmPurchasing, world.Offer(world.Tower).status);
            Assert.True(view.itemPurchaseConfirmationObject.activeSelf);
            Assert.Equal(750, world.Controller.Gold);
            view.OnButtonCancelPressEvent();
            Assert.Equal(CanBuy, world.Offer(world.Tower).status);

            world.Buy(world.Tower);
            Assert.Equal(ShopItemStatusType.Purchased, world.Offer(world.Tower).status);
            Assert.Equal(650, world.Controller.Gold);
            Assert.Equal(115, world.Offer(world.Tower).price);
            Assert.Equal("115", view.priceText.text);
            Assert.True(view.itemPlacementLabelGameObject.activeSelf);
        }

        /// <summary>
        /// Starting the drag shows the grid, a nearby point snaps onto SquareA, and completing the
        /// drag builds a 100-gold Pencil and hides the grid. A second bought tower dropped off the
        /// grid is not built and stays purchased until it lands on SquareB.
        /// </summary>
        [Fact]
        public void DraggingABoughtTowerSnapsItToAFreeSquareAndDroppingBuildsIt()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.Buy(world.Tower);
            TransformGesture drag = world.ItemView(world.Tower).GetComponent<TransformGesture>();

            drag.SimulateTransformStart(ScreenAt(new Vector3(0, 0, -1)));
            Assert.True(world.Scene.grid.gameObject.activeSelf);
            // The small offset from SquareA still snaps to within 1e-3 of its centre.
            drag.SimulateTransform(ScreenAt(SquareA + new Vector3(0.08f, 0, -0.05f)));
            MovableTower tower = Object.FindObjectsOfType<MovableTower>().Single();
            Assert.True(tower.IsAvailableForPlacing);
            Assert.True((tower.transform.position - SquareA).magnitude < 1e-3f);
            drag.SimulateTransformComplete();

            // A built tower marks its square with the count 4.
            Assert.Equal(4, world.Taken(SquareA));
            Assert.True(tower.defensiveTowerScript.enabled);
            Assert.Equal(100, tower.defensiveTowerScript.TotalTowerPrice);
            // Once built, the item returns to purchasable for the next copy.
            Assert.Equal(CanBuy, world.Offer(world.Tower).status);
            Assert.False(world.Scene.grid.gameObject.activeSelf);
            Assert.Contains(TowerType.Pencil, world.Session.levelGameplayData.builtTowers);

            // A frame step between builds lets the first tower finish before the next drag.
            Engine.Step(1f / 30f);
            world.Buy(world.Tower);
            world.DragFromShop(world.Tower, new Vector3(-3, 0, 3));
            Engine.Step(1f / 30f);
            Assert.Single(Object.FindObjectsOfType<DefensiveTower>());
            Assert.Equal(ShopItemStatusType.Purchased, world.Offer(world.Tower).status);
            Assert.False(world.Scene.grid.gameObject.activeSelf);
            world.DragFromShop(world.Tower, SquareB);
            Assert.NotNull(TowerAt(SquareB));
            // 750 - 100 - 115 = 535 after the two purchases.
            Assert.Equal(535, world.Controller.Gold);
        }

        /// <summary>
        /// A press selects and a ground tap deselects. A long press lifts the tower above y 0.1
        /// within 0.1 s and frees its square, and a release on SquareB rebuilds it there. After the
        /// wave starts the same gestures leave it on SquareB.
        /// </summary>
        [Fact]
        public void LongPressDragAndReleaseMoveAPlacedTowerOnlyWhileTheNextWaveIsReady()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            Engine.Step(1f / 30f);

            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
            Assert.Same(tower, world.Controller.SelectedTower);
            world.CameraController.TouchScriptHandler.tapGesture.SimulateTap(ScreenAt(new Vector3(-2, 0, 3)));
            Assert.Null(world.Controller.SelectedTower);
            tower.GetComponent<LongPressGesture>().SimulateLongPress(ScreenAt(SquareA));
            Engine.Run(0.1f);
            Assert.True(tower.transform.position.y > 0.1f);
            Assert.Equal(0, world.Taken(SquareA));
            tower.GetComponent<TransformGesture>().SimulateTransform(ScreenAt(SquareB));
            tower.GetComponent<ReleaseGesture>().SimulateRelease(ScreenAt(SquareB));
            Assert.Same(tower, TowerAt(SquareB));
            Assert.Equal(4, world.Taken(SquareB));

            world.View.StartWaveButtonTapped();
            tower.GetComponent<LongPressGesture>().SimulateLongPress(ScreenAt(SquareB));
            tower.GetComponent<TransformGesture>().SimulateTransform(ScreenAt(SquareA));
            tower.GetComponent<ReleaseGesture>().SimulateRelease(ScreenAt(SquareA));
            // During the wave the move is refused and SquareA stays free.
            Assert.Same(tower, TowerAt(SquareB));
            Assert.Equal(0, world.Taken(SquareA));
        }

        /// <summary>
        /// Each tower type placed on SquareA must kill the wave for 20 gold, fire at least twice
        /// and end aimed toward negative z.
        /// </summary>
        [Theory]
        [InlineData("Pencil")]
        [InlineData("Laser")]
        [InlineData("Cell")]
        public void PlacedTowerTurnsToEnemiesInRangeAndShootsThemForGold(string name)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            TowerDescriptor descriptor = world.Game.DataManager.GetAllTowerDescriptors().Single(d => d.name == name);
            DefensiveTower tower = world.PlaceTower(descriptor, SquareA);
            int gold = world.Controller.Gold;

            world.View.StartWaveButtonTapped();
            // `Fight` returns true only if the next wave became ready within 20 seconds.
            Assert.True(Fight(20, () => world.Controller.IsNextWaveReady()));

            Assert.Equal(gold + 20, world.Controller.Gold);
            Assert.True(world.PlayerData.totalTowerShots[descriptor.towerType] >= 2);
            Assert.True(tower.weapon.spawnPoint.forward.z < -0.3f);
        }

        /// <summary>
        /// The menu prices the 50-gold damage upgrade and a 25 refund. After upgrading, 600 gold
        /// and damage 15 remain, and the refund becomes 38, a quarter of 150 rounded up from 37.5.
        /// Selling yields 638 and closes the menu, and the info button toggles the tower info view.
        /// </summary>
        [Fact]
        public void SelectedTowerIsUpgradedOrderedAndSoldFromItsMenuAndTheShopShowsTowerInfo()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(assets: w => w.Tower.upgradesInfo.damageUpgrades = new[] { new TowerUpgradeDamage { upgradePrice = 50, damagePerShotBonus = 5 } });
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            TowerUpgradeMenuView menu = Get<TowerUpgradeMenuView>(world.View, "towerUpgradeMenuView");

            tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal("50", menu.towerUpgradePanelView.damageButtonView.priceText.text);
            Assert.Equal("25", menu.sellButton.sellCostText.text);

            world.View.TowerUpgradeDamageButtonTapped();
            Assert.Equal(600, world.Controller.Gold);
            Assert.Equal(15f, tower.weapon.damagePerShot);
            Assert.Equal("38", menu.sellButton.sellCostText.text);
            world.View.StrongestOrderButtonTapped();
            Assert.Equal(TargetOrder.Strongest, tower.Order);

            world.View.SellTowerButtonTapped();
            // A frame step lets the sold tower be removed before `TowerAt` looks for it.
            Engine.Step(1f / 30f);
            Assert.Equal(638, world.Controller.Gold);
            Assert.Null(TowerAt(SquareA));
            Assert.Equal(0, world.Taken(SquareA));
            Assert.False(menu.gameObject.activeSelf);

            TowerInfoView info = Get<TowerInfoView>(world.View, "towerInfoView");
            world.ItemView(world.Tower).OnButtonInfoPressEvent();
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("20", info.damagePerSecondNumberText.text);
            // A second press on the same info button closes the view it opened.
            world.ItemView(world.Tower).OnButtonInfoPressEvent();
            Assert.False(info.gameObject.activeSelf);
        }

        /// <summary>
        /// A barrier bought for 40 (750 to 710) and dropped near the path turns to face -x. It
        /// holds the wave's two enemies still between x -0.5 and 0.2 for 12 seconds, so health
        /// stays at 100.
        /// </summary>
        [Fact]
        public void BarrierDraggedFromTheShopTurnsToThePathAndStopsTheEnemies()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.Buy(world.Barrier);
            world.DragFromShop(world.Barrier, new Vector3(0.5f, 0, 0.3f));
            MovableBarrier barrier = Object.FindObjectOfType<MovableBarrier>();
            Assert.Equal(-1f, barrier.rotatingPart.forward.x, 3);
            // The barrier item is purchasable again right after placement.
            Assert.Equal(CanBuy, world.Offer(world.Barrier).status);
            Assert.Equal(710, world.Controller.Gold);

            world.View.StartWaveButtonTapped();
            Engine.Run(12f);
            Assert.Equal(2, world.Enemies.Count);
            Assert.All(world.Enemies, e => Assert.Equal(0f, e.GetCurrentSpeed()));
            Assert.All(world.Enemies, e => Assert.InRange(e.transform.position.x, -0.5f, 0.2f));
            Assert.Equal(100f, world.Controller.Health);
        }

        /// <summary>
        /// Two escapes at 40 damage leave 20 health. Each health pack then heals 30 gradually:
        /// partway after 0.5 s and within 1.5 of the target after 1.5 s. Both purchases cost 50 and
        /// then 60, so 750 - 110 = 640.
        /// </summary>
        [Fact]
        public void HealthPackHealsOverItsEffectTimeAlsoTheSecondTime()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.DamageWhenEscape = 40);
            world.PlayWave(kill: false);
            Assert.Equal(20f, world.Controller.Health);

            foreach (float expected in new[] { 50f, 80f })
            {
                world.Buy(world.HealthItem);
                // Pressing a bought health item uses it at once, without a confirmation step.
                world.ItemView(world.HealthItem).OnButtonPressEvent();
                Assert.Equal(CanBuy, world.Offer(world.HealthItem).status);
                Engine.Run(0.5f);
                Assert.InRange(world.Controller.Health, expected - 20, expected - 10);
                Engine.Run(1f);
                Assert.InRange(world.Controller.Health, expected - 1.5f, expected + 1.5f);
            }
            Assert.Equal(640, world.Controller.Gold);
        }

        /// <summary>
        /// The backpack view is the first shop view. Opening it pauses time and shows the stored
        /// 300. Using it gives 750 + 300 = 1050 and empties it, and after the close animation event
        /// and a frame the controller is gone and time is normal again.
        /// </summary>
        [Fact]
        public void BackpackFromTheShopPausesAndGivesItsStoredGold()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.PlayerData.playerBackpack.gold = 300;
            world.Shop.defenseShopItemViews[0].OnButtonPressEvent();
            PlayerBackpackViewController backpack = Find<PlayerBackpackViewController>();
            Assert.Equal(GameTimeType.Pause, world.Game.TimeManager.GetCurrentTimeStatus());
            Assert.Equal("300", backpack.goldAmountText.text);
            Assert.True(backpack.useGoldActiveButton.gameObject.activeSelf);

            backpack.UseGoldButtonTapped();
            Assert.Equal(1050, world.Controller.Gold);
            Assert.Equal(0, world.PlayerData.playerBackpack.gold);
            Assert.False(backpack.animator.GetBool(PlayerBackpackViewController.K_OPEN));
            // The close animation event is raised by hand, as the test does not play the
            // animation.
            backpack.animator.GetComponent<PlayerBackpackAnimationEvent>().OnCloseEvent();
            Engine.Step(1f / 30f);
            Assert.Null(Find<PlayerBackpackViewController>());
            Assert.Equal(GameTimeType.Normal, world.Game.TimeManager.GetCurrentTimeStatus());
        }
    }
}
