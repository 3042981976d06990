/*
 * Defines what a bullet prefab must offer the weapon that fires it: a type field, a call that
 * sends it at a target, and getters for the target and the damage.
 */
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Game {
    public abstract class TowerBulletBase : MonoBehaviour {
        public TowerBulletType BulletType;

        public abstract void Seek(Enemy target, float damage, float broadAttackRange, float maxLifeTime, float speed,
            EnemyEffectType hitEffect, float hitEffectTime);

        public abstract void SetSpawnPoint(Transform spawnPoint);
        public abstract Enemy GetTarget();
        public abstract float GetDamage();
    }
}
