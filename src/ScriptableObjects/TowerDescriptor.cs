/*
 * Defines a designer-made asset with one tower type's price, combat numbers, targeting defaults,
 * prefab and upgrade info. Its extension takes the display title from the tower type rather than
 * from towerName.
 */
using UnityEngine;
using LORRETEC.Game;
using LORRETEC.Game.Model;

namespace LORRETEC.ScriptableObjects
{
    [CreateAssetMenu(fileName = "TowerDescriptor", menuName = "LORRETEC/TowerDescriptor")]
    public class TowerDescriptor : ScriptableObject
    {
        public const int MAX_PRICE = 9999;
        
        public string towerName;
        public TowerType towerType;
        public Sprite towerSprite;
        [Range(0, MAX_PRICE)]
        public int price;
        public float bulletSpeed = 1f;
        public float damagePerShot = 10f;
        public float attackFrequency = 2f;
        public float attackRange = 1f;
        [Tooltip("0 = only one target")]
        public float broadAttackRange;
        [Range(25,720)]
        public float turnSpeed = 120f;
        [Tooltip("0 = infinite")]
        public float bulletMaxLifeTime = 0f;
        public EnemyEffectType hitEffect;
        public float hitEffectTime;
        public TargetOrder defaultChoiceOfTarget;
        public MoveType targetMoveType;
        public MovableTower movableTowerPrefab;
        public TowerUpgradesInfo upgradesInfo;

        /// <summary>
        /// Fills upgradesInfo with both target-order upgrade objects, so a newly made descriptor
        /// does not start with those references null.
        /// </summary>
        public TowerDescriptor()
        {
            upgradesInfo = new TowerUpgradesInfo
            {
                towerUpgradeTargetStrongestOrder = new TowerUpgradeTargetStrongestOrder(),
                towerUpgradeTargetWeakestOrder = new TowerUpgradeTargetWeakestOrder()
            };
        }
    }

    public static class TowerDescriptorExtension
    {
        /// <summary>
        /// The title depends only on towerType, so editing towerName has no effect on what this
        /// returns.
        /// </summary>
        public static string GetLocalizedTitle(this TowerDescriptor towerDescriptor)
        {
            return towerDescriptor.towerType.GetLocalizedTower();
        }
    }
}
