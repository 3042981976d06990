/*
 * Drives one tower each frame. It finds visible enemies of the right move type in range with an
 * overlap query, picks one by the target order, turns the head toward it and tells the weapon to
 * fire. It drops the target once it dies or goes out of sight. A shared TowerModifiers object
 * given to the weapon can stop all firing or switch on the power particles. Initialize copies a
 * descriptor's stats into the tower, the weapon, the range view and the upgrade component, and the
 * sell price is a capped quarter of the amount spent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORRETEC.Game.Model;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
    public class DefensiveTower : MonoBehaviour
    {
        /// <summary>
        /// The head of the tower, which will turn to sight the enemy.
        /// </summary>
        public Transform head;

        /// <summary>
        /// The range of the tower.
        /// </summary>
        public TowerRadius radius;

        /// <summary>
        /// The weapon of the tower.
        /// </summary>
        public TowerWeapon weapon;

        public ParticleSystem towerPowerParticles;
        public UpgradableTower upgradableTower;

        public MoveType targetMoveType;
        /// <summary>
        /// Attack range.
        /// </summary>
        public float attackRange = 4f;

#pragma warning disable 0414

        /// <summary>
        /// The speed at which teh head of the tower align the enemy.
        /// </summary>
        public float turnSpeed = 120f;

#pragma warning restore 0414
        public const int MAX_SELL_PRICE = 999;
        public const float SELL_PRICE_PERCENT = 0.25f;

        private Enemy targetEnemy;                      // The target this instance of the tower is following.
        /// <summary>
        /// Reused between searches; it is cleared and refilled only while the tower has no live
        /// target.
        /// </summary>
        private readonly List<Enemy> enemies = new List<Enemy>(40);       // A list of enemies that are in the tower's range.
        /// <summary>
        /// The head rotation with the tower's own rotation removed; RotateHead uses it as the base
        /// to which the yaw is added.
        /// </summary>
        private Quaternion originalHeadRotation;
        /// <summary>
        /// Seconds left during which the head neither turns nor starts firing; Update counts it
        /// down.
        /// </summary>
        private float headRotationCooldown;

        [SerializeField] private TargetOrder order;
        /// <summary>
        /// The mode of the selection of targets.
        /// </summary>
        public TargetOrder Order
        {
            get { return order; }
            set { order = value; }
        }

        private int totalTowerPrice;
        public int TotalTowerPrice
        {
            get { return totalTowerPrice; }
            set { totalTowerPrice = value; }
        }

        private void Awake()
        {
            originalHeadRotation = head.rotation * Quaternion.Inverse(transform.rotation);
        }

        private void OnEnable()
        {
            weapon.RefreshEffects();
        }

        /// <summary>
        /// On every frame update we search for a target if we don't have one, and if there is a target
        /// with the tower, we make it look at that direction
        /// </summary>
        private void Update()
        {
            // Counts down even on frames where firing is blocked, so the lock can run out during
            // that time.
            if (headRotationCooldown > 0f)
            {
                headRotationCooldown -= Time.deltaTime;
            }

            // A modifier that forbids firing stops the weapon and skips the rest of the frame,
            // including the power particle update.
            if (!CanFiring())
            {
                if (weapon.Firing)
                {
                    weapon.StopFire();
                }
                return;
            }

            //  If there is a target
            if (targetEnemy != null && !targetEnemy.GetHealth().IsDead)
            {
                //  In case there is a target, but can't see it anymore.
                if (!CanSeeTarget(targetEnemy))
                {
                    TargetReset();
                }
                else
                {
                    //  If the tower can see this target, make it rotate to look at it.
                    if (headRotationCooldown <= 0f)
                    {
                        RotateHead(targetEnemy.transform.position);
                        // StartFire is called on every frame the target is seen, even before the
                        // head has finished turning toward it.
                        weapon.StartFire(targetEnemy);
                    }
                }
            }
            else
            {
                TargetReset(); //  Just in case.
                // The target picked here is first aimed at and fired on in the next frame.
                SearchEnemies();
                TargetSet(SelectEnemy(order, enemies));
            }

            ProcessTowerPowerParticles();
        }

        /// <summary>
        /// This method allows us to set the tower configuration inside this prefab
        /// </summary>
        public void Initialize(TowerDescriptor towerDescriptor)
        {
            //  The range
            attackRange = towerDescriptor.attackRange;
            // Resets the target order to the descriptor's default, replacing any order set earlier
            // through Order.
            order = towerDescriptor.defaultChoiceOfTarget;
            turnSpeed = towerDescriptor.turnSpeed;
            targetMoveType = towerDescriptor.targetMoveType;

            weapon.bulletSpeed = towerDescriptor.bulletSpeed;
            weapon.damagePerShot = towerDescriptor.damagePerShot;
            weapon.frequency = towerDescriptor.attackFrequency;
            weapon.hitEffect = towerDescriptor.hitEffect;
            weapon.hitEffectTime = towerDescriptor.hitEffectTime;
            weapon.broadAttackRange = towerDescriptor.broadAttackRange;
            weapon.maxLifeTime = towerDescriptor.bulletMaxLifeTime;
            weapon.towerType = towerDescriptor.towerType;

            // The shown range uses the same value as the search radius and the sight distance.
            radius.SetRange(towerDescriptor.attackRange);

            upgradableTower.towerType = towerDescriptor.towerType;
        }

        public void TargetSet(Enemy enemy)
        {
            targetEnemy = enemy;
        }

        public void TargetReset()
        {
            targetEnemy = null;
            weapon.StopFire();
        }

        public void SetRangeVisibility(bool visible)
        {
            radius.gameObject.SetActive(visible);
        }

        public int GetSellPrice()
        {
            // A quarter of the total, rounded, then capped: 1000 gives 250, 5000 gives 1250, which
            // caps at 999, and 10 gives 2.5, which Mathf.RoundToInt rounds to the even 2.
            return Mathf.Min(Mathf.RoundToInt(totalTowerPrice * SELL_PRICE_PERCENT), MAX_SELL_PRICE);
        }

        /// <summary>
        /// This method will lock the head to look straight ahead for given cooldown.
        /// </summary>
        public void SetHeadRotationCooldown(float cooldown)
        {
            headRotationCooldown = cooldown;
        }

        public void SetTowerPowerModificator(TowerModifiers modificator)
        {
            // CanFiring and IsTowerPowerOn read this same instance, so a command that changes it
            // affects every tower holding it.
            weapon.towerModifiers = modificator;
        }

        //-----------------TARGETING---------------------------

        /// <summary>
        /// We check that the enemy is within range and not hidden behind an obstacle.
        /// </summary>
        private bool CanSeeTarget(Enemy enemy)
        {
            // Range is measured from the head to the enemy's pivot, but the line of sight runs to
            // its center transform.
            var distance = Vector3.Distance(head.position, enemy.transform.position);
            if (distance > attackRange)
            {
                return false;
            }

            // Any collider on the Obstacle layer between the two blocks sight.
            if (Physics.Linecast(head.position, enemy.GetCenter().position, LayerMask.GetMask("Obstacle")))
            {
                return false;
            }
            return true;
        }

        private bool IsValidTarget(Enemy enemy)
        {
            if (enemy != null)
            {
                // Both accepts every enemy; otherwise the enemy's move type must match exactly.
                if (targetMoveType != enemy.enemyMoveType && targetMoveType != MoveType.Both)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// This method select the enemy bases on the order chosen.
        /// </summary>
        private Enemy SelectEnemy(TargetOrder order, List<Enemy> enemies)
        {
            if (!enemies.Any())
            {
                return null;
            }
            if (order == TargetOrder.First)
            {
                // First means the first match in the overlap query's order, not a position along
                // the path.
                return enemies[0];
            }
            var lastValue = enemies[0].GetHealth().health;
            var selectedIndex = 0;
            // The strict comparison keeps the earlier enemy on ties: healths 50, 80, 80, 30 give
            // index 1 for Strongest and index 3 for Weakest.
            for (int i = 1; i < enemies.Count; i++)
            {
                if ((order == TargetOrder.Strongest && enemies[i].GetHealth().health > lastValue)
                     || (order == TargetOrder.Weakest && enemies[i].GetHealth().health < lastValue))
                {
                    lastValue = enemies[i].GetHealth().health;
                    selectedIndex = i;
                }
            }

            return enemies[selectedIndex];
        }

        /// <summary>
        /// This method detect all the enemies in range of the tower.
        /// </summary>
        private void SearchEnemies()
        {
            enemies.Clear();
            // Returns every collider in range, so each one is filtered by component, tag, move
            // type, whether it is alive and whether it can be seen.
            var colliders = Physics.OverlapSphere(head.position, attackRange);
            for (int i = 0; i < colliders.Length; i++)
            {
                var enemy = colliders[i].gameObject.GetComponent<Enemy>();
                if (enemy == null)
                {
                    continue;
                }

                if (enemy.gameObject.tag.Equals("Enemy") &&
                    IsValidTarget(enemy) &&
                    !enemy.GetHealth().IsDead &&
                    CanSeeTarget(enemy))
                {
                    enemies.Add(colliders[i].gameObject.GetComponent<Enemy>());
                }
            }
        }

        /// <summary>
        /// This method is made to make the head of the tower aligned with the target.
        /// </summary>
        private void RotateHead(Vector3 enemyPosition)
        {
            // The direction is taken from the tower's base, not the head, and only its yaw about
            // the tower's up axis is kept.
            Vector3 dir = enemyPosition - transform.position;
            float rot = Quaternion.LookRotation(dir, transform.up).eulerAngles.y;
            // The yaw is applied as a spin about Vector3.forward on top of the stored head
            // rotation.
            var refRot = transform.rotation * originalHeadRotation * Quaternion.AngleAxis(rot, Vector3.forward);
            // Turns at most turnSpeed degrees per second: 120 at 60 frames per second is 2 degrees
            // per frame.
            head.rotation = Quaternion.RotateTowards(head.rotation, refRot, turnSpeed * Time.deltaTime);
        }

        private bool IsTowerPowerOn()
        {
            return weapon.towerModifiers != null ? weapon.towerModifiers.IsPowerModified() : false;
        }

        private bool CanFiring()
        {
            // Without a modifiers object the tower may always fire and counts as unboosted.
            return weapon.towerModifiers != null ? weapon.towerModifiers.canFiring : true;
        }

        private void ProcessTowerPowerParticles()
        {
            if (towerPowerParticles == null)
            {
                return;
            }

            var isPowerOn = IsTowerPowerOn();
            // Play and Stop are called only when the state changes, so the particles aren't
            // restarted every frame.
            if (towerPowerParticles.isPlaying && !isPowerOn)
            {
                towerPowerParticles.Stop();
            }
            if (towerPowerParticles.isStopped && isPowerOn)
            {
                towerPowerParticles.Play();
            }
        }
    }
}
