/*
 * Pooled projectile fired by a tower. OnEnable resets its state, and Seek arms it with a target
 * and its stats. Update then homes on the target's center each frame until it is within hitRange,
 * the target is gone, or the life time runs out. A hit runs the optional bullet effect, damages
 * the target and starts its status effect. Every ending goes through DestroyBullet, which deals
 * splash damage to other enemies within broadAttackRange and returns the object to the pool.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;

namespace LORRETEC.Game
{
	public class TowerBullet : TowerBulletBase
	{
        public TowerBulletEffectBase towerBulletEffectBase;
        public float hitRange = 0.05f;

        private float speed;
        private float maxLifeTime = 1f;
        private float lifeTime;
        private float damage = 2f;
        private float broadAttackRange = 1f;

        private Enemy target;

        private EnemyEffectType hitEffect;
        private float hitEffectTime;
        private Transform bulletTransform;
        /// <summary>
        /// False from spawn until Seek and again once DestroyBullet starts; it gates both Update
        /// and DestroyBullet.
        /// </summary>
        private bool live;

        ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }
        
        void OnEnable()
        {
            bulletTransform = transform;
            lifeTime = 0f;
            // Reset on every spawn from the pool; the bullet stays idle until Seek is called.
            live = false;
        }

        void Update()
		{
            if (!live)
            {
                return;
            }

            // A target that was destroyed or made inactive ends the bullet where it is, and splash
            // damage still applies there.
            if (target == null || !target.gameObject.activeSelf)
            {
                DestroyBullet();
                return;
            }

            lifeTime += Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, target.GetCenter().position, speed * Time.deltaTime);
            // Common bullets face the target; Rotating bullets spin around the diagonal axis at
            // 150 × speed degrees per second.
            if (BulletType == TowerBulletType.Common)
            {
                transform.LookAt(target.GetCenter());
            }
            if (BulletType == TowerBulletType.Rotating)
            {
                transform.Rotate(Vector3.one, speed * Time.deltaTime * 150.0f);
            }

            if (Vector3.Distance(transform.position, target.GetCenter().position) < hitRange)
			{
                if(towerBulletEffectBase != null)
                {
                    towerBulletEffectBase.Execute(this);
                }

                // just hit
                ApplyDamage(target, transform.forward, transform.position);

				if (hitEffect != EnemyEffectType.None)
				{
					target.StartEffect(hitEffect, hitEffectTime);
				}

                DestroyBullet();
				return;
			}

			// A maxLifeTime of zero or less turns the timeout off.
			if (maxLifeTime > 0f && lifeTime > maxLifeTime)
			{
				DestroyBullet();
				return;
			}
		}

        void OnTriggerEnter(Collider other)
        {
            if(other.gameObject.tag == "Obstacle")
            {
                DestroyBullet();
            }
        }

        public override void Seek(Enemy target, float damage, float broadAttackRange, float maxLifeTime, float speed,
                                   EnemyEffectType hitEffect, float hitEffectTime)
        {
            this.target = target;
            this.damage = damage;
            this.broadAttackRange = broadAttackRange;
            this.maxLifeTime = maxLifeTime;
            this.speed = speed;
            this.hitEffect = hitEffect;
            this.hitEffectTime = hitEffectTime;

            // The life time is counted from Seek, not from spawn.
            lifeTime = 0f;
            live = true;
        }

        public override Enemy GetTarget()
        {
            return target;
        }

        public override float GetDamage()
        {
            return damage;
        }

        public override void SetSpawnPoint(Transform spawnPoint)
        {
            // just for bullets with "animations"
        }

        void DestroyBullet()
        {
            // A second call in the same life does nothing, for example an obstacle trigger after a
            // hit, so splash damage and the unspawn happen once.
            if (!live)
            {
                return;
            }

            live = false;

            // A range of zero skips splash damage entirely.
            if (broadAttackRange > 0f)
            {
                // make damage for near 
                var colliders = Physics.OverlapSphere(bulletTransform.position, broadAttackRange);
                foreach (var collider in colliders)
                {
                    Enemy enemy = collider.GetComponent<Enemy>();
                    // The main target is left out here, so it takes damage only from the direct
                    // hit.
                    if (enemy != null && enemy != target && collider.gameObject.tag == "Enemy") // enemy other
                    {
                        // Points from the bullet to each splashed enemy; it is negated in
                        // ApplyDamage.
                        Vector3 hitDirection = collider.transform.position - bulletTransform.position;
                        ApplyDamage(enemy, hitDirection, bulletTransform.position);
                    }
                }
            }
            ObjectPoolManager.Unspawn(gameObject);
        }

        void ApplyDamage(Enemy enemy, Vector3 hitDirection, Vector3 hitPosition)
        {
            // Damage below 0.01 counts as none, so zero-damage bullets never touch enemy health.
            if(damage < 0.01f)
            {
                return;
            }

            UnitHealth enemyHealth = enemy.GetHealth();
            if (enemyHealth != null)
            {
                // The direction is passed negated to UnitHealth.ApplyDamage.
                enemyHealth.ApplyDamage(damage, -hitDirection);
            }
        }
	}
}
