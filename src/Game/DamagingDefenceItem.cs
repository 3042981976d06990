/*
 * A placeable item whose number of active damage objects follows the item's power; each one deals
 * a fixed damage to an enemy it touches and is then destroyed.
 */
using UnityEngine;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
	public class DamagingDefenceItem : DefenseItemSceneObjectBase
	{
		private const float SCALE_SPEED = 0.1f;

        [Header("Damaging settings")]
        [SerializeField] private GameObject[] damageItems;
        [SerializeField] private float damagePerItem = 150f;

        public override void StartPlacing()
        {
            base.StartPlacing();

            // Power is truncated to a count: 3.7 gives 3, so with five items only the first three
            // are active.
            var projectilesCount = (int)descriptor.GetItemPower(itemLevel);
            for (int i = 0; i < damageItems.Length; i++)
            {
                damageItems[i].SetActive(i < projectilesCount);
            }
        }

        public override void TriggerEnterCallbcak(Enemy enemy, GameObject sender)
        {
            enemy.GetHealth().ApplyDamage(damagePerItem, Vector3.zero);
            Destroy(sender);
        }
    }
}
