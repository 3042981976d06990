/*
 * Checks the rules of tower combat and of map and usable items in a small campaign level built by
 * LevelWorld.Armory. Each test makes a TestWorld and places towers or buys items through the shop
 * helpers. It then starts the wave and advances time with RunUntil, Fight, PlayWave or
 * Engine.Step. Fight also plays each weapon's shot clip, which the shot counts rely on. Shot
 * counts come from the player's totalTowerShots, while health, speed, position and gold are read
 * straight from the enemies and the level controller.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;
using LORRETEC.Tests.Level;
using LORRETEC.Ui.Controllers.Game;
using static LORRETEC.Tests.Level.LevelWorld;
using static LORRETEC.Tests.Towers.TowerJobTests;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Towers
{
    /// <summary>The rules of fighting, of the map items and of the usable items.</summary>
    public class CombatAndItemRuleTests
    {
        /// <summary>
        /// A missing key means that tower type has not fired yet, so the count is 0 rather than a
        /// thrown lookup.
        /// </summary>
        private static int Shots(LevelWorld world, TowerType type) => world.PlayerData.totalTowerShots.TryGetValue(type, out int n) ? n : 0;

        /// <summary>Starts the wave and plays until two enemies walk in the range of a tower on square A.</summary>
        private static Enemy[] WaitForTwoInRange(LevelWorld world)
        {
            world.View.StartWaveButtonTapped();
            // Waits up to 15 s for exactly two enemies, both past x -1.2.
            Assert.True(RunUntil(() => world.Enemies.Count == 2 && world.Enemies.All(e => e.transform.position.x > -1.2f), 15));
            // Sorted by x, largest first, so index 0 is the enemy with the larger x.
            return world.Enemies.OrderByDescending(e => e.transform.position.x).ToArray();
        }

        [Theory]
        [InlineData(1f)]
        [InlineData(4f)]
        public void TowerFiresAtTheRateOfItsDescriptor(float frequency)
        {
            using var test = new TestWorld();
            // High enemy health keeps the target alive for the whole measurement. The
            // attackFrequency is set before the level loads.
            LevelWorld world = Armory(w => w.EnemyHealth = 1000, w => w.Tower.attackFrequency = frequency);
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            world.View.StartWaveButtonTapped();
            // The first shot starts the count, so the next three seconds measure only the rate.
            Assert.True(Fight(10, () => Shots(world, TowerType.Pencil) > 0));

            Fight(3);
            // Shots after the first should be frequency times 3, give or take one. At 4 per second
            // that is 11 to 13; at 1 per second it is 2 to 4.
            Assert.InRange(Shots(world, TowerType.Pencil) - 1, frequency * 3 - 1, frequency * 3 + 1);
            // The weapon animator's shoot_speed follows the same frequency.
            Assert.Equal(frequency, tower.weapon.weaponTowerAnimator.GetFloat("shoot_speed"));
        }

        [Theory]
        [InlineData(TargetOrder.First, false, true)]
        [InlineData(TargetOrder.Strongest, false, false)]
        [InlineData(TargetOrder.Weakest, false, true)]
        [InlineData(TargetOrder.Strongest, true, false)]
        public void TargetOrderChoosesWhichEnemyInRangeIsShotFirst(TargetOrder order, bool fromDescriptor, bool leadingFirst)
        {
            using var test = new TestWorld();
            // When fromDescriptor is false, the descriptor keeps First and the order is chosen
            // through the view's order buttons instead.
            LevelWorld world = Armory(w => w.EnemyHealth = 100, w => w.Tower.defaultChoiceOfTarget = fromDescriptor ? order : TargetOrder.First);
            Enemy[] enemies = WaitForTwoInRange(world);
            // The enemy at index 0 has 50 health and the other has 80. First and Weakest pick
            // index 0, and Strongest picks the other, which matches leadingFirst.
            enemies[0].GetHealth().health = 50;
            enemies[1].GetHealth().health = 80;

            // The tower is placed only once both enemies are in range, so its first pick comes
            // from the order and not from which enemy arrived first.
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            if (!fromDescriptor)
            {
                // The press on SquareA selects the tower before the order button is tapped.
                tower.GetComponent<PressGesture>().SimulatePress(ScreenAt(SquareA));
                Action tap = order == TargetOrder.Strongest ? world.View.StrongestOrderButtonTapped
                    : order == TargetOrder.Weakest ? (Action)world.View.WeakestOrderButtonTapped : world.View.FirstInOrderButtonTapped;
                tap();
            }
            // The wait stops at the first damage to either enemy, and which one lost health shows
            // which was shot first.
            Assert.True(Fight(5, () => enemies[0].GetHealth().health < 50 || enemies[1].GetHealth().health < 80));
            Assert.Equal(leadingFirst, enemies[0].GetHealth().health < 50);
        }

        [Theory]
        [InlineData(MoveType.Ground, false, true)]
        [InlineData(MoveType.Both, false, true)]
        [InlineData(MoveType.Air, false, false)]
        [InlineData(MoveType.Ground, true, false)]
        public void TowerShootsOnlyEnemiesOfItsMoveTypeThatItCanSee(MoveType aim, bool wall, bool shoots)
        {
            using var test = new TestWorld();
            // Only the wall case adds the obstacle: a thin box 6 wide on the Obstacle layer at z
            // 0.6, just short of the tower places, which begin at z 1.
            LevelWorld world = Armory(w => w.ExtendScene += level =>
            {
                if (!wall) return;
                var obstacle = new GameObject("Wall") { layer = LayerMask.NameToLayer("Obstacle") };
                obstacle.transform.position = new Vector3(0, 0, 0.6f);
                obstacle.AddComponent<BoxCollider>().size = new Vector3(6, 2, 0.1f);
            }, w => w.Tower.targetMoveType = aim);
            world.PlaceTower(world.Tower, SquareA);
            world.View.StartWaveButtonTapped();
            Fight(8);
            // Any shot within 8 s counts as shooting.
            Assert.Equal(shoots, Shots(world, TowerType.Pencil) > 0);
        }

        [Theory]
        [InlineData(false, 20)]
        [InlineData(true, 40)]
        public void KillsPayTheEnemysRewardDoubledInADoubleIncomeEvent(bool doubleGold, int earned)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            // An Active double-income event is set before the wave, with doubleGold chosen by the
            // case.
            world.PlayerData.gameplayEvents.doubleIncomes = new DoubleIncomesGameplayEvent { status = GameplayEventStatusType.Active, doubleGold = doubleGold };
            world.PlaceTower(world.Tower, SquareA);
            world.View.StartWaveButtonTapped();
            // The wave is over once IsNextWaveReady holds.
            Assert.True(Fight(20, () => world.Controller.IsNextWaveReady()));
            // The gold expected is 650 plus the kill reward: 20 normally, or 40 when doubleGold
            // doubles it.
            Assert.Equal(650 + earned, world.Controller.Gold);
        }

        [Fact]
        public void SplashHurtsNeighboursAndTheToxicGroundHurtsThoseInside()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.EnemyHealth = 100);
            // The beaker splashes within broadAttackRange 1 and leaves toxic ground, as set up in
            // LevelWorld.
            world.PlaceTower(world.Beaker, SquareA);
            world.View.StartWaveButtonTapped();
            Assert.True(Fight(10, () => world.Enemies.Any(e => e.GetHealth().health < 100)));

            // The first hit leaves every enemy at 90, the target and its neighbours alike.
            Assert.All(world.Enemies, e => Assert.Equal(90f, e.GetHealth().health));
            LacrosseBeakerGround ground = Object.FindObjectOfType<LacrosseBeakerGround>();
            Assert.NotNull(ground);
            // One second on the ground costs about 10 more health, because the ground deals 100
            // percent of the tower's damage per second. The 75 to 85 range allows for partial
            // frames.
            Fight(1);
            Assert.All(world.Enemies, e => Assert.InRange(e.GetHealth().health, 75f, 85f));
            // There is still only one shot, because attackFrequency 0.2 means 5 s between shots,
            // so the extra damage came from the ground.
            Assert.Equal(1, Shots(world, TowerType.Beaker));
            // The ground lives for 3 s, so 2.5 s more after the second already spent takes it past
            // its lifetime.
            Fight(2.5f);
            Assert.False(ground.gameObject.activeSelf);
        }

        [Fact]
        public void SplashStillHurtsNeighboursWhenTheTargetIsGoneBeforeTheHit()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.EnemyHealth = 100);
            world.PlaceTower(world.Beaker, SquareA);
            world.View.StartWaveButtonTapped();
            TowerBullet ball = null;
            // Waits for a ball that is within 0.8 of its target's centre, so the ball is already
            // close to the group when the target is removed.
            Assert.True(Fight(10, () => (ball = Object.FindObjectOfType<TowerBullet>()) != null
                && Vector3.Distance(ball.transform.position, ball.GetTarget().GetCenter().position) < 0.8f));

            // The target is destroyed mid-flight, and a single 1/30 s step lets the ball react.
            Object.DestroyImmediate(ball.GetTarget().gameObject);
            Engine.Step(1f / 30f);

            Assert.False(ball.gameObject.activeSelf);
            // The ball is gone, and at least one remaining enemy took the 10 splash damage, so the
            // splash still lands without its target.
            Assert.Contains(world.Enemies, e => e.GetHealth().health == 90f);
        }

        [Fact]
        public void LaserHitElectrocutesAndHoldsTheEnemy()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.EnemyHealth = 1000);
            world.PlaceTower(world.Laser, SquareA);
            world.View.StartWaveButtonTapped();
            Assert.True(Fight(10, () => Shots(world, TowerType.Laser) > 0));
            // The enemy with the larger x is taken as the one the laser holds.
            Enemy enemy = world.Enemies.OrderByDescending(e => e.transform.position.x).First();
            float x = enemy.transform.position.x;

            Fight(1);
            // Over one second the enemy moves at most 0.05, where an unheld enemy walks at 0.3. It
            // also has electrocuted set and has lost at least 20 health.
            Assert.InRange(enemy.transform.position.x, x - 0.001f, x + 0.05f);
            Assert.True(enemy.GetComponent<Animator>().GetBool("electrocuted"));
            Assert.True(enemy.GetHealth().health <= 1000 - 20);
        }

        [Fact]
        public void TowerPowerMultipliesTowerDamageForOneRoundAndDoesNotStack()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => { w.EnemyHealth = 100; w.CampaignWaves = 3; });
            DefensiveTower tower = world.PlaceTower(world.Tower, SquareA);
            // Power is bought and used twice before the wave. The damage is 30, not more, so the
            // second use does not stack.
            world.Buy(world.Power);
            world.ItemView(world.Power).OnButtonPressEvent();
            world.Buy(world.Power);
            world.ItemView(world.Power).OnButtonPressEvent();
            Assert.Equal(ShopItemStatusType.Purchased, world.Offer(world.Power).status);
            // A base damage of 10 times the item power of 3 gives 30.
            Assert.Equal(30f, tower.weapon.GetDamage());

            world.View.StartWaveButtonTapped();
            Assert.True(Fight(10, () => world.Enemies.Any(e => e.GetHealth().health < 100)));
            // One hit takes 30, leaving 70 of 100.
            Assert.Contains(world.Enemies, e => e.GetHealth().health == 70);
            Assert.True(tower.towerPowerParticles.isPlaying);
            // After the next wave and one frame, the damage is back to the base 10.
            world.PlayWave();
            Engine.Step(1f / 30f);
            Assert.Equal(10f, tower.weapon.GetDamage());
        }

        [Fact]
        public void SchoolBellFreezesSpawningAndEnemiesOnlyDuringAWave()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.Buy(world.Bell);
            world.ItemView(world.Bell).OnButtonPressEvent();
            // The bell is used outside a wave, and the offer stays Purchased, so that press does
            // not spend it.
            Assert.Equal(ShopItemStatusType.Purchased, world.Offer(world.Bell).status);

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Count == 1, 2));
            // The press inside the wave spends the bell, and its offer returns to CanBuy.
            world.ItemView(world.Bell).OnButtonPressEvent();
            Assert.Equal(CanBuy, world.Offer(world.Bell).status);
            Enemy enemy = world.Enemies.Single();
            float x = enemy.transform.position.x;
            // For 1.9 s of the bell's power of 2, no second enemy appears and the first keeps its
            // x to three places. Afterwards it moves again, and a second enemy follows within 2 s.
            Engine.Run(1.9f);
            Assert.Single(world.Enemies);
            Assert.Equal(x, enemy.transform.position.x, 3);
            Engine.Run(0.5f);
            Assert.True(enemy.transform.position.x > x + 0.05f);
            Assert.True(RunUntil(() => world.Enemies.Count == 2, 2));
        }

        [Fact]
        public void MusicItemFreezesEnemiesAndHoldsTheTowersUntilItsCue()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.EnemyHealth = 1000);
            world.PlaceTower(world.Tower, SquareA);
            Button music = world.Shop.musicDefenseItem;
            world.PlayWave();
            Assert.True(music.gameObject.activeSelf);
            // before holds the shots from the wave already played, so the wait below looks only
            // for new shots.
            int before = Shots(world, TowerType.Pencil);
            world.View.StartWaveButtonTapped();
            Assert.True(Fight(10, () => Shots(world, TowerType.Pencil) > before));

            // Pressing music hides its button. For the next 4.5 s the towers fire nothing, then
            // they fire again within 1.5 s.
            music.onClick.Invoke();
            Assert.False(music.gameObject.activeSelf);
            int shots = Shots(world, TowerType.Pencil);
            float[] xs = world.Enemies.Select(e => e.transform.position.x).ToArray();
            Fight(4.5f);
            Assert.Equal(shots, Shots(world, TowerType.Pencil));
            Fight(1.5f);
            Assert.True(Shots(world, TowerType.Pencil) > shots);
            // The enemies have not moved at all during the music.
            Assert.Equal(xs, world.Enemies.Select(e => e.transform.position.x).ToArray());
            Fight(5);
            // Five seconds later, every enemy is back at its speed of 0.3.
            Assert.All(world.Enemies, e => Assert.Equal(0.3f, e.GetCurrentSpeed(), 3));
        }

        [Fact]
        public void BarrierLetsItsEnemiesGoOnceItHasStoppedAsManyAsItsPower()
        {
            using var test = new TestWorld();
            // The barrier's level-1 power is set to 2 after the descriptors are built and before
            // they are loaded.
            LevelWorld world = Armory(assets: w => w.Barrier.itemPowerLevel1 = 2);
            world.Buy(world.Barrier);
            // The barrier is dropped at x 0.5.
            world.DragFromShop(world.Barrier, new Vector3(0.5f, 0, 0));
            world.View.StartWaveButtonTapped();
            // An enemy with speed 0 shows that the barrier is holding.
            Assert.True(RunUntil(() => world.Enemies.Any(e => e.GetCurrentSpeed() == 0), 10));
            Assert.NotNull(Object.FindObjectOfType<BarrierDefenceItem>());

            // Once the barrier object is gone and one frame passes, every enemy must be back at
            // 0.3.
            Assert.True(RunUntil(() => Object.FindObjectOfType<BarrierDefenceItem>() == null, 5));
            Engine.Step(1f / 30f);
            Assert.All(world.Enemies, e => Assert.Equal(0.3f, e.GetCurrentSpeed(), 3));
        }

        [Theory]
        [InlineData(50f, false)]
        [InlineData(100f, true)]
        public void SpeedComesBackOnceWhenSlowdownsEndOnAFrameOrTogether(float percent, bool secondStop)
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Any(), 10));
            Enemy enemy = world.Enemies[0];

            // Each named slowdown lasts 0.5 s. The 50 percent case has one slowdown, and the 100
            // percent case adds a full stop that ends on the same frame.
            enemy.Slowdown("first", percent, 0.5f);
            if (secondStop) enemy.Slowdown("second", 100f, 0.5f);
            // Three quarter-second steps pass 0.5 s with a step to spare. Speed must then be
            // exactly 0.3, neither left low nor raised twice.
            for (int i = 0; i < 3; i++) Engine.Step(0.25f);

            Assert.Equal(0.3f, enemy.GetCurrentSpeed(), 3);
        }

        [Fact]
        public void SlowingPadHalvesTheSpeedOfEnemiesOnItAndShrinksAwayWithItsPower()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.Buy(world.Pad);
            world.DragFromShop(world.Pad, new Vector3(0.5f, 0, 0));
            Transform view = Object.FindObjectOfType<CommonMapPowerupView>().transform;
            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Enemies.Any(e => e.GetCurrentSpeed() < 0.3f), 10));
            // The pad's slowPercent of 50 halves 0.3 to 0.15.
            Assert.Equal(0.15f, world.Enemies.Min(e => e.GetCurrentSpeed()), 3);
            Engine.Run(1);
            // After a second in use, the pad's view has shrunk below scale 1.
            Assert.True(view.localScale.x < 1);

            Assert.True(RunUntil(() => Object.FindObjectOfType<SlowingDownDefenceItem>() == null, 5));
            // Once the pad is gone and 3.5 s more have passed, all enemies are back at 0.3.
            Engine.Run(3.5f);
            Assert.All(world.Enemies, e => Assert.Equal(0.3f, e.GetCurrentSpeed(), 3));
        }

        [Fact]
        public void TacksAsManyAsTheItemPowerEachHurtOneEnemy()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory();
            world.Buy(world.Tacks);
            world.DragFromShop(world.Tacks, new Vector3(0.5f, 0, 0));
            // The item power of 2 leaves two tack parts on the map out of the three built.
            Assert.Equal(2, Object.FindObjectsOfType<MapDefenceItemPart>().Length);

            world.View.StartWaveButtonTapped();
            Assert.True(RunUntil(() => world.Controller.IsNextWaveReady(), 15));
            Assert.Equal(100f, world.Controller.Health);
            // The wave ends with health still at 100 and the gold of one kill, 20, over the 730
            // base. No tack part remains.
            Assert.Equal(730 + 20, world.Controller.Gold);
            Assert.Empty(Object.FindObjectsOfType<MapDefenceItemPart>());
        }

        [Fact]
        public void BackpackHealthPackWaitsEnoughRoundsAfterTheLastOne()
        {
            using var test = new TestWorld();
            LevelWorld world = Armory(w => w.CampaignWaves = 5);
            // The player has two packs, and no round is marked as used.
            world.PlayerData.playerBackpack.healthPacksCount = 2;
            world.PlayerData.playerBackpack.healthPackRoundUsed = PlayerBackpack.ROUND_EMPTY_VALUE;
            world.PlayWave(kill: false);

            // Opens the backpack from the first shop view and records whether its use button is
            // active. It uses a pack only when use is given and active. It then fires the close
            // event and steps a frame so the backpack is closed before the next call.
            bool OpenBackpack(Action use = null)
            {
                world.Shop.defenseShopItemViews[0].OnButtonPressEvent();
                PlayerBackpackViewController backpack = Find<PlayerBackpackViewController>();
                bool active = backpack.useHealthActiveButton.gameObject.activeSelf;
                if (active && use != null) backpack.UseHealthButtonTapped();
                backpack.animator.GetComponent<PlayerBackpackAnimationEvent>().OnCloseEvent();
                Engine.Step(1f / 30f);
                return active;
            }

            // The first open uses a pack: the count drops to 1 and health is 100 within 1.5 s.
            Assert.True(OpenBackpack(() => { }));
            Assert.Equal(1, world.PlayerData.playerBackpack.healthPacksCount);
            Engine.Run(1.5f);
            Assert.Equal(100f, world.Controller.Health, 0);
            world.PlayWave();
            // One wave later the button is inactive, and after a second wave it is active again,
            // in line with the healthRoundlimit of 2 set in LevelWorld.
            Assert.False(OpenBackpack());
            world.PlayWave();
            Assert.True(OpenBackpack());
        }
    }
}
