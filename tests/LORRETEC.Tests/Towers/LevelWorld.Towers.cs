using System;
using System.Linq;
using System.Reflection;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using LORRETEC.Behaviors;
using LORRETEC.Core.Models;
using LORRETEC.Events;
using LORRETEC.Game;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;
using LORRETEC.Host;
using LORRETEC.ScriptableObjects;
using LORRETEC.Ui.Controllers.Game;
using LORRETEC.Ui.View.Game;
using Object = UnityEngine.Object;

namespace LORRETEC.Tests.Level
{
    /// <summary>
    /// What the tower and item tests add to the level: more towers (ray, particles, splash with toxic ground), map
    /// and usable item descriptors, a 2x4 block of tower places beside the path, and the parts of the prefabs that
    /// their clips and colliders need. Helpers drive the shop and the gestures as a player would.
    /// </summary>
    public partial class LevelWorld
    {
        public static readonly float Side = TowerPlace.SQARE_SIDE_SIZE;
        /// <summary>Centres of the two outer 2x2 squares of the tower place block (x 0..3 sides, z 1..1+side).</summary>
        public static readonly Vector3 SquareA = new Vector3(Side / 2, 0, 1 + Side / 2);
        public static readonly Vector3 SquareB = new Vector3(2.5f * Side, 0, 1 + Side / 2);

        public TowerDescriptor Laser, Cell, Beaker;
        public DefenseItemDescriptor Barrier, Pad, Tacks, Bell, Power, IndoorItem;

        /// <summary>
        /// Starts a campaign level with the armory: slow enemies, the settings given, and asset changes made after the
        /// descriptors are built and before DataManager loads them.
        /// </summary>
        public static LevelWorld Armory(Action<LevelWorld> configure = null, Action<LevelWorld> assets = null, int level = 2)
        {
            LevelWorld world = Prepare(w =>
            {
                w.WithArmory();
                w.EnemySpeed = 0.3f;
                configure?.Invoke(w);
                w.ExtendAssets += () => assets?.Invoke(w);
            });
            world.LoadLevel(GameModeType.Campaign, level, GameDifficultyType.Easy);
            return world;
        }

        /// <summary>Adds the towers, items and tower places when the assets and the scene are built.</summary>
        public LevelWorld WithArmory()
        {
            ExtendAssets += RegisterArmory;
            ExtendScene += level =>
            {
                for (int i = 0; i < 8; i++)
                {
                    var place = new GameObject("Place" + i);
                    place.transform.SetParent(level.grid.transform, false);
                    place.transform.position = new Vector3(i % 4 * Side, 0, 1 + i / 4 * Side);
                    place.AddComponent<BoxCollider>().size = new Vector3(Side, 0.05f, Side);
                    place.AddComponent<TowerPlace>();
                }
            };
            return this;
        }

        private void RegisterArmory()
        {
            Arm(Tower).bulletSpeed = 5;
            Laser = Arm(BuildTowerDescriptor(TowerType.Laser, 200));
            TowerBullet ray = (TowerBullet)Laser.movableTowerPrefab.defensiveTowerScript.weapon.bulletPrefab;
            ray.BulletType = TowerBulletType.Laser;
            ray.gameObject.AddComponent<LaserVfx>().lineRenderers = new[] { ray.gameObject.AddComponent<LineRenderer>() };
            Laser.hitEffect = EnemyEffectType.Electrocuted;
            Laser.hitEffectTime = 0.5f;

            Cell = Arm(BuildTowerDescriptor(TowerType.Cell, 300));
            GameObject cellBullet = Engine.CreateAsset("CellParticles");
            CellTowerBullet cells = cellBullet.AddComponent<CellTowerBullet>();
            Wire(cells);
            var main = cells.bulletParticleSystem.main;
            main.loop = false;
            main.duration = 0.2f;
            var emission = cells.bulletParticleSystem.emission;
            emission.rateOverTime = 0;
            emission.SetBursts(new[] { new ParticleSystem.Burst(0, 1) });
            Cell.movableTowerPrefab.defensiveTowerScript.weapon.bulletPrefab = cells;
            Resources.Register("Test/CellParticles", cellBullet);

            Beaker = Arm(BuildTowerDescriptor(TowerType.Beaker, 400));
            TowerBullet ball = (TowerBullet)Beaker.movableTowerPrefab.defensiveTowerScript.weapon.bulletPrefab;
            LacrosseBulletEffect toxic = ball.gameObject.AddComponent<LacrosseBulletEffect>();
            Wire(toxic);
            toxic.toxicGroundLifeTime = 3;
            toxic.toxicGroundDamagePerSecondPercentOfTheTowerAttackDamage = 100;
            ball.towerBulletEffectBase = toxic;
            Beaker.broadAttackRange = 1;
            Beaker.bulletSpeed = 10;
            Beaker.attackFrequency = 0.2f;
            foreach (TowerDescriptor tower in new[] { Laser, Cell, Beaker })
            {
                Resources.Register("Towers/" + tower.name, tower);
            }

            Barrier = MapItem<BarrierDefenceItem>("Barrier", PowerItemId.DeskBarrier, 40, 3, true);
            Pad = MapItem<SlowingDownDefenceItem>("Glue", PowerItemId.Glue, 30, 2, true);
            StartScene.SetSerializedField(Pad.movableShopItemPrefab.defenseItem, "slowPercent", 50f);
            Tacks = MapItem<DamagingDefenceItem>("Tacks", PowerItemId.ThumbtackDropstacle, 20, 2, false);
            GameObject[] parts = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject part = NewChild(Tacks.movableShopItemPrefab.transform.GetChild(0).gameObject, "Tack" + i);
                part.transform.localPosition = new Vector3(0.5f * i - 0.5f, 0, 0);
                part.AddComponent<BoxCollider>().isTrigger = true;
                part.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.6f, 0.6f);
                part.AddComponent<MapDefenceItemPart>();
                return part;
            }).ToArray();
            StartScene.SetSerializedField(Tacks.movableShopItemPrefab.defenseItem, "damageItems", parts);
            Bell = Item("SchoolBell", PowerItemId.SchoolBell, DefenseItemType.WholeLevelEffect, 35, 2);
            Bell.commandIdsType = CommandIdsType.SchoolBellCommand;
            Bell.isFreeFirstTimeOnLevel1 = true;
            Power = Item("TowerPower", PowerItemId.TowerPower1Item, DefenseItemType.WholeLevelEffect, 60, 3);
            Power.commandIdsType = CommandIdsType.TowerPower1Command;
            IndoorItem = Item("Mud", PowerItemId.Mud, DefenseItemType.WholeLevelEffect, 10, 1);
            IndoorItem.availableOnLevels = LevelType.IndoorLevel;
            IndoorItem.commandIdsType = CommandIdsType.TowerPower2Command;

            // The clips and colliders of the prefabs the level code loads.
            var common = Resources.Load<GameObject>(CommonPrefabsHolder.ResourcePath).GetComponent<CommonPrefabsHolder>();
            BoxCollider ground = common.lacrosseBeakerGroundPrefab.gameObject.AddComponent<BoxCollider>();
            ground.isTrigger = true;
            ground.size = new Vector3(1, 0.6f, 1);
            common.musicDefenseItemSequence.audioClip = AudioClip.Create("Music", 441000, 1, 44100, false);
            var backpack = Resources.Load<GameObject>(PlayerBackpackViewController.ResourcePath).GetComponent<PlayerBackpackViewController>();
            backpack.animator.gameObject.AddComponent<PlayerBackpackAnimationEvent>();
            backpack.healthRoundlimit = 2;
        }

        /// <summary>The tower body on a layer of its own, out of the movers' ground raycast; the head turns about its own
        /// forward, which the model's -90 degree tilt makes the vertical, and the weapon and spawn point turn with it.</summary>
        private static TowerDescriptor Arm(TowerDescriptor descriptor)
        {
            DefensiveTower tower = descriptor.movableTowerPrefab.defensiveTowerScript;
            tower.gameObject.layer = 9;
            tower.head.localRotation = Quaternion.Euler(-90, 0, 0);
            tower.weapon.transform.SetParent(tower.head, false);
            tower.weapon.spawnPoint.localRotation = Quaternion.Euler(90, 0, 0);
            return descriptor;
        }

        private static DefenseItemDescriptor Item(string name, PowerItemId id, DefenseItemType type, int price, float power)
        {
            DefenseItemDescriptor item = ScriptableObject.CreateInstance<DefenseItemDescriptor>();
            item.name = item.itemName = name;
            item.powerItemId = id;
            item.itemType = type;
            item.price = price;
            item.minPlayerLevelForItemLevel1 = 1;
            item.minPlayerLevelForItemLevel2 = 5;
            item.minPlayerLevelForItemLevel3 = 10;
            item.itemPowerLevel1 = power;
            item.itemPowerLevel2 = power * 2;
            item.itemPowerLevel3 = power * 3;
            Resources.Register("Items/" + name, item);
            return item;
        }

        /// <summary>A map item: the movable root with the item script and one level view (a trigger unless its parts are).</summary>
        private static DefenseItemDescriptor MapItem<T>(string name, PowerItemId id, int price, float power, bool triggerView) where T : DefenseItemSceneObjectBase
        {
            GameObject root = Engine.CreateAsset(name + "Item");
            MovableShopItem movable = typeof(T) == typeof(BarrierDefenceItem) ? root.AddComponent<MovableBarrier>() : root.AddComponent<MovableShopItem>();
            T item = root.AddComponent<T>();
            GameObject view = NewChild(root, "View");
            if (triggerView)
            {
                BoxCollider box = view.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(0.4f, 0.6f, 0.6f);
            }
            typeof(DefenseItemSceneObjectBase).GetField("levelViews", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(item, new[] { view.AddComponent<CommonMapPowerupView>() });
            if (movable is MovableBarrier barrier)
            {
                barrier.rotatingPart = NewChild(root, "Face").transform;
            }
            DefenseItemDescriptor descriptor = Item(name, id, DefenseItemType.MapObject, price, power);
            descriptor.movableShopItemPrefab = movable;
            movable.defenseItem = item;
            item.descriptor = descriptor;
            Resources.Register("Test/" + root.name, root);
            return descriptor;
        }

        // ---------------------------------------------------------------- playing the shop and the towers

        public DefenseShopView Shop => Get<DefenseShopView>(View, "defenseShopView");

        public int ShopIndex(ScriptableObject descriptor) => Controller.ShopItems.FindIndex(i => i.itemScriptableObject == descriptor);

        public ShopItem Offer(ScriptableObject descriptor) => Controller.ShopItems[ShopIndex(descriptor)];

        public DefenseShopItemView ItemView(ScriptableObject descriptor) => Shop.defenseShopItemViews[ShopIndex(descriptor)];

        /// <summary>Taps the item in the shop, then its OK, as a purchase is confirmed.</summary>
        public void Buy(ScriptableObject descriptor)
        {
            ItemView(descriptor).OnButtonPressEvent();
            ItemView(descriptor).OnButtonOkPressEvent();
        }

        /// <summary>The screen point whose ground point a mover offsets onto the given world point.</summary>
        public static Vector2 ScreenAt(Vector3 world) =>
            UnityEngine.Camera.main.WorldToScreenPoint(world - new Vector3(0.8f, 0, 0.2f));

        /// <summary>Drags the bought item out of its shop view and drops it at the given world point.</summary>
        public void DragFromShop(ScriptableObject descriptor, Vector3 target)
        {
            TransformGesture gesture = ItemView(descriptor).GetComponent<TransformGesture>();
            gesture.SimulateTransformStart(ScreenAt(target) + new Vector2(0, -300));
            gesture.SimulateTransform(ScreenAt(target));
            gesture.SimulateTransformComplete();
        }

        /// <summary>Buys the tower and drops it on a square; returns the built tower.</summary>
        public DefensiveTower PlaceTower(TowerDescriptor descriptor, Vector3 square)
        {
            Buy(descriptor);
            DragFromShop(descriptor, square);
            return TowerAt(square);
        }

        public static DefensiveTower TowerAt(Vector3 square) =>
            Object.FindObjectsOfType<DefensiveTower>().SingleOrDefault(t => (t.transform.position - square).sqrMagnitude < 1e-4f);

        /// <summary>How many of the four places of the square are taken (the grid may be hidden).</summary>
        public int Taken(Vector3 square) =>
            Scene.grid.GetComponentsInChildren<TowerPlace>(true).Count(p => (p.transform.position - square).magnitude < Side && !p.free);

        /// <summary>Steps frames, playing each weapon's shot clip as Unity would when its trigger is set: the state's
        /// behaviour is entered and the clip's event fires. Stops early once the condition holds.</summary>
        public static bool Fight(float seconds, Func<bool> until = null)
        {
            return RunUntil(() =>
            {
                foreach (TowerWeapon weapon in Object.FindObjectsOfType<TowerWeapon>())
                {
                    Animator animator = weapon.weaponTowerAnimator;
                    if (animator.GetBool("shoot"))
                    {
                        animator.ResetTrigger("shoot");
                        animator.GetBehaviour<TowerShootBehaviour>().OnStateEnter(animator, default, 0);
                        animator.GetComponent<TowerShootAnimationEvent>().ShotAnimationEvent();
                    }
                }
                return until != null && until();
            }, seconds);
        }
    }
}
