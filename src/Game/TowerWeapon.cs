/*
 * Fires a tower's weapon at an assigned enemy once the aim is within an angle limit and the
 * fire-rate cooldown has passed. StartFire and StopFire set the target and the Firing state.
 * Update checks aim and timing, then either triggers the shoot animation, whose animation event
 * calls Shot, or calls Shot directly. Shot either fires an instant ray that damages the target
 * through one pooled laser effect, or spawns a pooled projectile that carries the damage to the
 * target. Damage is damagePerShot scaled by the optional tower modifiers.
 */
using UnityEngine;
using LORRETEC.Behaviors;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;
using LORRETEC.Ui;

namespace LORRETEC.Game {
    public class TowerWeapon : MonoBehaviour {
        public const string ENEMY_TAG = "Enemy";

        private const string K_SHOOT = "shoot";
        private const string K_SHOOT_SPEED = "shoot_speed";
        /// <summary>
        /// Shrinks the vertical part of the aim vector so height differences count less in the
        /// angle check.
        /// </summary>
        private const float TARGET_HEIGHT_DIFFERENCE_COEF = 0.6f;

        public TowerBulletBase bulletPrefab;
        public Transform spawnPoint;
        public TowerShotSoundEffectBase towerShotSoundEffect;
        public Animator weaponTowerAnimator;

        public float broadAttackRange = 0;

        public EnemyEffectType hitEffect = EnemyEffectType.None;
        public float hitEffectTime;
        public float maxLifeTime;
        public bool withoutShootingAnimation = false;
        public float lockHeadRotationAfterShotTime = 0f;
        public TowerModifiers towerModifiers = null;

        //fire rate
        public float frequency = 10; //number of shots per second
        public float bulletSpeed = 1f;
        //has to be within that angle to fire
        public float maxPossibleAngleBetweenTarget = 20.0f;

        public float damagePerShot = 20.0f;
        [HideInInspector]
        public TowerType towerType;

        /// <summary>
        /// Starts at -1 so the first check always passes the cooldown.
        /// </summary>
        private float lastFireTime = -1;
        private Enemy target;
        /// <summary>
        /// Created on the first ray shot and reused afterwards.
        /// </summary>
        private LaserVfx laserVfx;
        private bool firing;

        private ObjectPoolManager ObjectPoolManager {
            get { return GameManager.Instance.ObjectPoolManager; }
        }

        private PlayerData PlayerData {
            get { return GameManager.Instance.DataManager.PlayerData; }
        }


        public bool Firing {
            get { return firing; }
            // Setting false stops the laser and the firing sound each time, even if firing was
            // already off.
            set {
                firing = value;
                if (!firing) {
                    if (laserVfx != null) {
                        laserVfx.StopEffect();
                    }
                    PlayStopShootingSfx();
                }
            }
        }

        void Start() {
            InitializeAnimator();
        }

        void Update() {
            if (!firing || target == null) {
                return;
            }

            Vector3 lookAt = target.GetCenter().position - spawnPoint.position;
            // Example: a target 1 unit higher and 2 ahead gives aim (0, 0.6, 2), about 17 degrees
            // off a level forward instead of about 27.
            lookAt.y *= TARGET_HEIGHT_DIFFERENCE_COEF;

            float angleDiff = Vector3.Angle(lookAt, spawnPoint.forward);

            // The cooldown is 1/frequency seconds, so at frequency 10 shots are at least 0.1 s
            // apart. The time is stamped when the animation is triggered, not when Shot runs.
            if (angleDiff < maxPossibleAngleBetweenTarget && Time.time >= lastFireTime + 1f / frequency) {
                lastFireTime = Time.time;
                if (!withoutShootingAnimation) {
                    weaponTowerAnimator.SetTrigger(K_SHOOT);
                }
                else {
                    Shot();
                }
            }
        }

        /// <summary>
        /// Falls back to this transform as the muzzle, passes frequency to the animator's
        /// TowerShootBehaviour under the shoot_speed key, and registers Shot as the animation-event
        /// callback. The animator must carry both components.
        /// </summary>
        public void InitializeAnimator() {
            if (spawnPoint == null) {
                spawnPoint = transform;
            }

            weaponTowerAnimator.GetBehaviour<TowerShootBehaviour>().SetData(K_SHOOT_SPEED, frequency);
            weaponTowerAnimator.GetComponent<TowerShootAnimationEvent>().SetCallback(Shot);
        }

        public void StartFire(Enemy target) {
            this.target = target;
            Firing = true;
        }

        public void StopFire() {
            Firing = false;
            target = null;
        }

        /// <summary>
        /// Moves the laser effect back to the world origin with identity rotation.
        /// </summary>
        public void RefreshEffects() {
            if (laserVfx != null) {
                laserVfx.transform.position = Vector3.zero;
                laserVfx.transform.rotation = Quaternion.identity;
            }
        }

        public float GetDamage() {
            // Example: 20 damage with a power modificator of 1.5 gives 30; without modifiers it
            // stays 20.
            return damagePerShot * GetModificator();
        }

        private void CreateRay() {
            if (laserVfx == null) {
                // In this case the bullet prefab must carry LaserVfx; it is parented to this
                // object with its world position kept.
                laserVfx = ObjectPoolManager
                    .Spawn(bulletPrefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<LaserVfx>();
                laserVfx.transform.SetParent(transform, true);
            }

            if (target != null) {
                laserVfx.StartEffect(spawnPoint, target.GetCenter());
                // Ray damage is applied at once, with the hit direction set to the reverse of the
                // muzzle's forward.
                target.GetHealth().ApplyDamage(GetDamage(), -spawnPoint.forward);
                if(hitEffect != EnemyEffectType.None) {
                    target.StartEffect(hitEffect, hitEffectTime);
                }
            }
        }

        private void CreateShot() {
            TowerBulletBase bullet = ObjectPoolManager
                .Spawn(bulletPrefab.gameObject, spawnPoint.position, Quaternion.identity)
                .GetComponent<TowerBulletBase>();

            // Damage is computed and passed as a value at spawn time.
            bullet.Seek(target, GetDamage(), broadAttackRange, maxLifeTime, bulletSpeed, hitEffect, hitEffectTime);
            bullet.SetSpawnPoint(spawnPoint);
            if(lockHeadRotationAfterShotTime > 0) {
                // Requires a DefensiveTower on the same object whenever the lock time is positive.
                gameObject.GetComponent<DefensiveTower>().SetHeadRotationCooldown(lockHeadRotationAfterShotTime);
            }
        }

        private void Shot() {
            // A bullet type outside these four cases spawns nothing but still plays the sound and
            // counts a shot.
            switch (bulletPrefab.BulletType) {
                case TowerBulletType.Laser:
                case TowerBulletType.Electric:
                    CreateRay();
                    break;
                case TowerBulletType.Default:
                case TowerBulletType.Rotating:
                    CreateShot();
                    break;
            }

            PlayShotSfx();
            // Counts each shot per tower type in the player's data.
            PlayerData.AddTowerShot(towerType);
        }

        private void PlayShotSfx() {
            if (towerShotSoundEffect != null) {
                towerShotSoundEffect.Shot();
            }
        }

        private void PlayStopShootingSfx() {
            if (towerShotSoundEffect != null) {
                towerShotSoundEffect.StopShooting();
            }
        }

        #region Modifiers

        /// <summary>
        /// Missing modifiers mean a factor of 1.
        /// </summary>
        private float GetModificator() {
            if (towerModifiers == null) {
                return 1;
            }
            else {
                return towerModifiers.powerModificator;
            }
        }

        #endregion
    }
}
