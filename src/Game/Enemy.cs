/*
 * Drives one pooled enemy from spawn to removal: walking a path, taking timed status effects and
 * slowdowns, and dying into a gravestone reward. Initialize must run on each reuse because it
 * scales health, speed, escape damage and rewards by wave number and resets effect lists. After
 * that, Update ticks effect and slowdown timers each frame. Effects and slowdowns both change the
 * PathFollower: effects switch canMove, and slowdowns subtract from and later restore moveSpeed.
 * Reaching the path end reports through targetReachedCallback and returns the enemy to the pool. A
 * UnitHealth death stops everything and triggers the death animation, whose DeathAnimationEvent
 * picks the grave reward and later calls RemoveEnemy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORRETEC.Ui.Scene;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Effects;
using LORRETEC.Game.Model;

namespace LORRETEC.Game
{
    [RequireComponent (typeof(BoxCollider))]
    [RequireComponent (typeof(Animator))]
    public class Enemy : MonoBehaviour
    {
        private const string K_WALKING = "walking";
        private const string K_DEATH = "death";
        private const string K_RESET = "reset";
        private const string K_SPEED_MULTIPLIER = "speed_multiplier";
        private const string K_ELECTROCUTED = "electrocuted";
        private const string K_TEXTING = "texting";

        /// <summary>
        /// One running status effect; lifeTime counts down in ProcessEffects, and blocksMovement
        /// decides whether the enemy may walk while it lasts.
        /// </summary>
        private class ActiveEnemyEffect
        {
            public EnemyEffectType effect;
            public float lifeTime;
            public bool blocksMovement;
        }

        /// <summary>
        /// One slowdown; speedModificator is a fraction of speed, and diffValue is the absolute
        /// speed removed, kept so exactly that amount can be added back.
        /// </summary>
        private class EnemySpeedModificator
        {
            public string modificatorId;
            public float speedModificator;
            public float lifeTime;
            public float diffValue;
        }

        public MoveType enemyMoveType;
        public float baseMoveSpeed = 1f;
        public Vector3 healthBarOffset = new Vector3 (0f, 0.5f, 0f);
        public bool isGenericZombie;

        private UnitHealth health;
        private PathFollower follower;
        private EnemyDeathAnimation enemyDeathAnimation;
        private Collider enemyCollider;
        /// <summary>
        /// Child transform at the collider's centre, handed out by GetCenter as an aim point.
        /// </summary>
        private Transform enemyCenter;
        private Action<Enemy> targetReachedCallback;
        private Action<Enemy> diedCallback;
        private Action<int> graveRewardReachedCallback;
        /// <summary>
        /// Captured once in Awake so each Initialize scales from the prefab size instead of
        /// compounding earlier scaling.
        /// </summary>
        private Vector3 defaultScale;
        private float scaleFactor = 1f;
        private int waveNumber;
        private float currentDamageWhenEscaped = 0f;
        private int deathReward;
        private int graveStoneTapReward;
        private bool gravestoneRewardCanBeOverridden = true;

        private ElectricHitVfx electricHitVfx;
        private SmokePuffsVfx smokePuffsVfx;

        private Animator animator;
        private EnemySoundEffects enemySoundEffects;

        private List<EnemySpeedModificator> activeSpeedModificators = new List<EnemySpeedModificator> (5);

        private List<ActiveEnemyEffect> currentEffects = new List<ActiveEnemyEffect> (4);
        /// <summary>
        /// Buffer for effects that have ended; StopEffect removes entries from currentEffects, so
        /// they cannot be removed while that list is being iterated.
        /// </summary>
        private List<ActiveEnemyEffect> completedEffects = new List<ActiveEnemyEffect> (4);

        private ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        private GameplayEventsHolder GameplayEvents { get { return GameManager.Instance.DataManager.PlayerData.gameplayEvents; } }
        private PlayerSessionData PlayerSessionData { get { return GameManager.Instance.DataManager.PlayerSessionData; } }

        private void Awake ()
        {
            health = gameObject.AddComponent<UnitHealth> ();
            health.ChangeOffset (healthBarOffset);

            follower = gameObject.AddComponent<PathFollower> ();
            // Initialize divides moveSpeed by this multiplier and GetCurrentSpeed multiplies it
            // back.
            follower.moveSpeedMultiplier = baseMoveSpeed;

            enemyCollider = GetComponent<Collider> ();
            animator = GetComponent<Animator> ();
            enemySoundEffects = GetComponent<EnemySoundEffects> ();
            enemyDeathAnimation = gameObject.AddComponent<EnemyDeathAnimation> ();

            enemyCenter = new GameObject ("Enemy Center").transform;
            enemyCenter.SetParent (transform, false);
            // Placed at the world-space bounds centre at Awake time, before any scaling from
            // Initialize.
            enemyCenter.transform.position = enemyCollider.bounds.center;

            defaultScale = transform.localScale;
        }

        //INFO: Обновление основного класса который отслеживает изменения скорости и длительность эффектов
        private void Update ()
        {
            ProcessEffects ();
            ProcessSpeedModificators ();
        }

        public void Initialize (int waveNumber, EnemyDescriptor enemyDescriptor, float healthMultiplier, UnitsPath path, Action<Enemy> diedCallback, Action<Enemy> targetReachedCallback, Action<int> graveRewardReachedCallback)
        {
            this.waveNumber = waveNumber;
            this.diedCallback = diedCallback;
            this.targetReachedCallback = targetReachedCallback;
            this.graveRewardReachedCallback = graveRewardReachedCallback;

            // Wave 1 gives 0 passed waves, so the first wave uses the descriptor's base values.
            int passedWaves = waveNumber - 1;

            scaleFactor = enemyDescriptor.scaleFactor;
            transform.localScale = defaultScale * enemyDescriptor.scaleFactor;

            health.ChangeOffset (new Vector3 (healthBarOffset.x, healthBarOffset.y * enemyDescriptor.scaleFactor, healthBarOffset.z));
            // Linear growth per passed wave. Example: health 100, updateHealthPerWave 0.1, wave 3
            // gives 100 + 100·0.1·2 = 120, and a healthMultiplier of 1.5 gives 180.
            health.maxHealth = (enemyDescriptor.health + enemyDescriptor.health * enemyDescriptor.updateHealthPerWave * passedWaves) * healthMultiplier;
            health.regenerateSpeed = enemyDescriptor.regenerationSpeedPercent / 100f;
            health.shield = 0f;

            //INFO: Увеличиваем скорость движения монстра в зависимости от текущей волны
            float moveSpeed = (enemyDescriptor.movementSpeed + enemyDescriptor.updateSpeedPerWave * passedWaves * enemyDescriptor.movementSpeed) / follower.moveSpeedMultiplier;
            animator.SetFloat (K_SPEED_MULTIPLIER, moveSpeed / enemyDescriptor.scaleFactor);
            follower.moveSpeed = moveSpeed;
            follower.StartMovement (path, PathComplitedCallback);

            health.Initialize (DeadCallback);
            animator.SetTrigger (K_RESET);
            // canMove is passed as it stands, so a stopped follower does not start in the walking
            // pose.
            animator.SetBool (K_WALKING, follower.canMove);

            //INFO: Устанавливаем урон, который зомби нанесет при пробежке
            currentDamageWhenEscaped = enemyDescriptor.damageWhenEscape + enemyDescriptor.updateDamagePerWave * passedWaves * enemyDescriptor.damageWhenEscape;

            // Both rewards go through the double-income event when they are set, so later changes
            // to that event do not affect this enemy.
            deathReward = GameplayEvents.doubleIncomes.GetGoldIncome (enemyDescriptor.deathReward);
            graveStoneTapReward = GameplayEvents.doubleIncomes.GetGoldIncome (enemyDescriptor.graveStoneTapReward);

            gravestoneRewardCanBeOverridden = enemyDescriptor.gravestoneRewardCanBeOverridden;

            currentEffects.Clear ();
            completedEffects.Clear ();
        }

        public void SetOffset (Vector3 offset)
        {
            follower.SetOffset (offset);
        }

        public float GetDamageWhenEscaped ()
        {
            return currentDamageWhenEscaped;
        }

        public int GetDeathReward ()
        {
            return deathReward;
        }

        public UnitHealth GetHealth ()
        {
            return health;
        }

        public void StartEffect (EnemyEffectType effect, float duration)
        {
            // Effect types without a case are ignored.
            switch (effect)
            {
                case EnemyEffectType.Electrocuted:
                    StartElectrocutedEffect (duration);
                    break;
                case EnemyEffectType.SmokePuffs:
                    StartSmokePuffsEffect (duration);
                    break;
                case EnemyEffectType.Texting:
                    StartTextingEffect (duration);
                    break;
            }
        }

        //INFO: Остановка эффекта
        public void StopEffect (EnemyEffectType effect)
        {
            // Only the first entry of that type is removed; GetOrCreateActiveEnemyEffect keeps at
            // most one entry per type.
            ActiveEnemyEffect activeEffect = currentEffects.FirstOrDefault (el => el.effect == effect);

            if (activeEffect != null)
            {
                currentEffects.Remove (activeEffect);
            }

            // The visual and animator stop runs even when no entry was found, so calling this for
            // an effect that isn't running does no harm.
            switch (effect)
            {
                case EnemyEffectType.Electrocuted:
                    StopElectrocutedEffect ();
                    break;
                case EnemyEffectType.SmokePuffs:
                    StopSmokePuffsVfx ();
                    break;
                case EnemyEffectType.Texting:
                    StopTextingEffect ();
                    break;
                default:
                    break;
            }

            // Movement resumes only when no remaining effect blocks it and the enemy is alive.
            // Example: with Texting still active, ending Electrocuted leaves the enemy standing.
            if (!currentEffects.Any (e => e.blocksMovement) && !health.IsDead)
            {
                follower.canMove = true;
            }
        }

        public Transform GetCenter ()
        {
            return enemyCenter;
        }

        //INFO: Удаляет врага со сцены, возвращая его на пул
        public void RemoveEnemy ()
        {
            // Restoring speed and returning the effect VFX to the pool first keeps leftover
            // effects and VFX from carrying over to the pooled enemy's next use.
            RemoveAllSpeedModificators ();
            StopAllActiveEffects ();
            ObjectPoolManager.Unspawn (gameObject);
        }

        public float GetCurrentSpeed ()
        {
            // Undoes the division by the follower multiplier done in Initialize.
            return follower.moveSpeed * follower.moveSpeedMultiplier;
        }

        //INFO: Замедляет врага на определенное время 
        public bool Slowdown (string modificatorId, float slowPercent, float time)
        {
            // A slowdown with an ID that is already active only extends its time, to the larger of
            // the remaining time and the new one, and returns false. Its strength never stacks or
            // changes.
            var modificator = activeSpeedModificators.FirstOrDefault (m => m.modificatorId == modificatorId);

            if (modificator != null)
            {
                modificator.lifeTime = Mathf.Max (modificator.lifeTime, time);
                return false;
            }
            else
            {
                modificator = new EnemySpeedModificator ()
                {
                    modificatorId = modificatorId,
                    lifeTime = time,
                    speedModificator = slowPercent / 100f
                };

                activeSpeedModificators.Add (modificator);

                ApplySpeedModificator (modificator);
                return true;
            }
        }

        /// <summary>
        /// Sets the remaining time exactly, so it can shorten a slowdown as well as lengthen it;
        /// unknown IDs are ignored.
        /// </summary>
        public void ModifySlowdown (string modificatorId, float newLifeTime)
        {
            var modificator = activeSpeedModificators.FirstOrDefault (m => m.modificatorId == modificatorId);

            if (modificator != null)
            {
                modificator.lifeTime = newLifeTime;
            }
        }

        public void SetWalkingAnimation (bool walking)
        {
            animator.SetBool (K_WALKING, walking);
        }

        //INFO: Вызывается когда враг достигает конца пути (дома игрока)
        private void PathComplitedCallback ()
        {
            if (targetReachedCallback != null)
            {
                // The target-reached callback runs before removal, while the enemy is still in the
                // scene.
                targetReachedCallback (this);
            }
            RemoveEnemy ();
        }

        //INFO: Вызывается при смерти врага, останавливает его и запускает анимацию смерти
        private void DeadCallback ()
        {
            // Effects are stopped before canMove is cleared, because StopEffect can set canMove
            // back to true; the order ensures the dead enemy stays still.
            RemoveAllSpeedModificators ();
            StopAllActiveEffects ();
            follower.canMove = false;

            if (diedCallback != null)
            {
                diedCallback (this);
            }

            animator.SetTrigger (K_DEATH);
            if (enemySoundEffects != null)
            {
                enemySoundEffects.PlayDeathSound ();
            }
        }

        //INFO: Количество золота за тап по надгробной плите
        private int GetGraveStoneTapReward ()
        {
            // Only overridable rewards go through the gravestone price event, which also receives
            // whether this is a generic zombie.
            return gravestoneRewardCanBeOverridden ? GameplayEvents.gravestonePrice.GetGravestonePrice (isGenericZombie, graveStoneTapReward) : graveStoneTapReward;
        }

        //INFO: Метод вызывается в момент анимации смерти монстра. в этот момент проверяем можно ли сгенерить золотую плиту и запускаем все необходимые партиклы
        private void DeathAnimationEvent ()
        {
            //INFO: При смерти зомби проверим не спавнить ли золотую могилу
            bool goldGravestone = GameplayEvents.goldGravestone.CanSpawnGoldGravestone (PlayerSessionData.currentLevel, waveNumber, PlayerSessionData.levelGameplayData.goldenGraveSpawned, PlayerSessionData.levelGameplayData.goldenGraveSpawnedInCurrentWave, PlayerSessionData.levelGameplayData.totalZombiesInWave, PlayerSessionData.levelGameplayData.totalKilledZombiesInCurrentWave);
            //INFO: Если золотая могила была заспанена, то награда за тап равна золоту золотой могилы
            int graveStoneTapReward = GetGraveStoneTapReward ();
            if (goldGravestone)
            {
                //INFO: Увеличиваем количество золотых могил на уровне
                PlayerSessionData.levelGameplayData.goldenGraveSpawned++;
                //INFO: Увеличиваем количество золотых могил на текущей волне
                PlayerSessionData.levelGameplayData.goldenGraveSpawnedInCurrentWave++;
                // A gold grave replaces the normal tap reward outright rather than adding to it.
                graveStoneTapReward = GameplayEvents.goldGravestone.gold;
            }

            // RemoveEnemy is handed to the death animation, so the enemy returns to the pool only
            // when that animation calls back.
            enemyDeathAnimation.StartAnimation (RemoveEnemy, graveRewardReachedCallback, graveStoneTapReward, goldGravestone);
        }

        private void RightStepAnimationEvent ()
        {
            // The sound component is optional (fetched with GetComponent in Awake), so every sound
            // call is guarded.
            if (enemySoundEffects != null)
            {
                enemySoundEffects.PlayRightStepSound ();
            }
        }

        private void LeftStepAnimationEvent ()
        {
            if (enemySoundEffects != null)
            {
                enemySoundEffects.PlayLeftStepSound ();
            }
        }

        //INFO: Уменьшает время жизни модификаторов скорости и удаляет завершившиеся
        private void ProcessSpeedModificators ()
        {
            if (activeSpeedModificators.Any ())
            {
                // All timers are decremented first; expired ones are removed afterwards in a
                // separate pass.
                for (int i = 0; i < activeSpeedModificators.Count; i++)
                {
                    activeSpeedModificators[i].lifeTime -= Time.deltaTime;
                }

                CheckCompletedSpeedModificators ();
            }
        }

        //INFO: Снимает модификаторы скорости, время жизни которых истекло
        private void CheckCompletedSpeedModificators ()
        {
            // Speed is restored for every expired slowdown before the list drops them. Expired
            // entries have lifeTime ≤ 0, so RemoveSpeedModificator's lookup never picks one of
            // them.
            for (int i = 0; i < activeSpeedModificators.Count; i++)
            {
                if (activeSpeedModificators[i].lifeTime <= 0f)
                {
                    RemoveSpeedModificator (activeSpeedModificators[i]);
                }
            }
            activeSpeedModificators.RemoveAll (m => m.lifeTime <= 0f);
        }


        //INFO: Уменьшает скорость врага на величину модификатора
        private void ApplySpeedModificator (EnemySpeedModificator speedModificator)
        {
            // Slowdowns compound on the current speed, not the base. Example: speed 2 and 30%
            // remove 0.6, leaving 1.4; a second 50% then removes 0.7, leaving 0.7. The clamp keeps
            // the removed amount between 0 and the current speed, so values above 100% stop the
            // enemy and negative values do nothing.
            speedModificator.diffValue = Mathf.Clamp (follower.moveSpeed * speedModificator.speedModificator, 0f, follower.moveSpeed);
            follower.moveSpeed = follower.moveSpeed - speedModificator.diffValue;
            animator.SetFloat (K_SPEED_MULTIPLIER, follower.moveSpeed / scaleFactor);
        }

        private void RemoveSpeedModificator (EnemySpeedModificator speedModificator)
        {
            // If another live slowdown has a factor of exactly 1 (full stop), the restored amount
            // is added to its diffValue instead. The enemy stays stopped, and the speed comes back
            // when that slowdown ends.
            var modificator = activeSpeedModificators.FirstOrDefault (m => m.speedModificator == 1f && m.modificatorId != speedModificator.modificatorId && m.lifeTime > 0f);

            if (modificator != null)
            {
                modificator.diffValue += speedModificator.diffValue;
            }
            else
            {
                follower.moveSpeed = follower.moveSpeed + speedModificator.diffValue;
                animator.SetFloat (K_SPEED_MULTIPLIER, follower.moveSpeed / scaleFactor);
            }
        }

        private void RemoveAllSpeedModificators ()
        {
            for (int i = 0; i < activeSpeedModificators.Count; i++)
            {
                // Forcing every timer below zero reuses the normal expiry path. Since none stays
                // live, all diffValues are added straight back to moveSpeed.
                activeSpeedModificators[i].lifeTime = -1f;
            }

            CheckCompletedSpeedModificators ();
        }

        //INFO: Уменьшает длительность активных эффектов и останавливает завершившиеся
        private void ProcessEffects ()
        {
            if (currentEffects.Any ())
            {
                for (int i = 0; i < currentEffects.Count; i++)
                {
                    currentEffects[i].lifeTime -= Time.deltaTime;

                    // Strictly below zero, whereas slowdowns expire at zero or below.
                    if (currentEffects[i].lifeTime < 0f)
                    {
                        completedEffects.Add (currentEffects[i]);
                    }
                }

                CheckCompletedEffects ();
            }
        }

        //INFO: Запускает эффект электричества
        private void StartElectrocutedEffect (float duration)
        {
            animator.SetBool (K_ELECTROCUTED, true);
            // Electrocuted and Texting block movement; SmokePuffs (further down) does not.
            GetOrCreateActiveEnemyEffect (EnemyEffectType.Electrocuted, duration, true);
            StartElectricVfx ();
        }

        //INFO: Останавливает эффект электричества
        private void StopElectrocutedEffect ()
        {
            animator.SetBool (K_ELECTROCUTED, false);
            StopElectricVfx ();
        }

        //INFO: Запускает эффект texting
        private void StartTextingEffect (float duration)
        {
            // The sound plays on every call, including calls that only refresh an already running
            // effect.
            if (enemySoundEffects != null)
            {
                enemySoundEffects.PlayTextingSound ();
            }
            animator.SetBool (K_TEXTING, true);
            GetOrCreateActiveEnemyEffect (EnemyEffectType.Texting, duration, true);
        }

        //INFO: Останавливает эффект texting
        private void StopTextingEffect ()
        {
            animator.SetBool (K_TEXTING, false);
        }

        //INFO: Запускает эффект смога (яда)
        private void StartSmokePuffsEffect (float duration)
        {
            GetOrCreateActiveEnemyEffect (EnemyEffectType.SmokePuffs, duration, false);
            StartSmokePuffsVfx ();
        }

        //INFO: Методы для установки эффекта электричества
        private void StartElectricVfx ()
        {
            // Only one VFX instance per enemy; repeated starts while it exists only refresh the
            // effect timer. It is spawned at the enemy's position and rotation at that moment.
            if (electricHitVfx == null)
            {
                electricHitVfx = ObjectPoolManager.Spawn (DataManager.GetCommonPrefabs ().electricHitVfxPrefab.gameObject, transform.position, transform.rotation).GetComponent<ElectricHitVfx> ();
                electricHitVfx.StartEffect ();
            }
        }

        private void StopElectricVfx ()
        {
            if (electricHitVfx != null)
            {
                electricHitVfx.StopEffect ();
                ObjectPoolManager.Unspawn (electricHitVfx.gameObject);
                electricHitVfx = null;
            }
        }

        //INFO: Методы для установки эффекта смога (яда)
        private void StartSmokePuffsVfx ()
        {
            if (smokePuffsVfx == null)
            {
                // Spawned with this transform and a zero vector; the null check keeps it to one
                // instance, as with the electric VFX.
                smokePuffsVfx = ObjectPoolManager.Spawn (DataManager.GetCommonPrefabs ().smokePuffsVfx.gameObject, transform, Vector3.zero).GetComponent<SmokePuffsVfx> ();
                smokePuffsVfx.StartEffect ();
            }
        }

        private void StopSmokePuffsVfx ()
        {
            if (smokePuffsVfx != null)
            {
                smokePuffsVfx.StopEffect ();
                ObjectPoolManager.Unspawn (smokePuffsVfx.gameObject);
                smokePuffsVfx = null;
            }
        }

        //INFO: Останавливает все активные эффекты
        private void StopAllActiveEffects ()
        {
            // Everything is queued in completedEffects first, because StopEffect removes entries
            // from currentEffects.
            for (int i = 0; i < currentEffects.Count; i++)
            {
                completedEffects.Add (currentEffects[i]);
            }

            CheckCompletedEffects ();
        }

        private void CheckCompletedEffects ()
        {
            if (completedEffects.Any ())
            {
                // The list is cleared only after every queued effect has been stopped.
                for (int i = 0; i < completedEffects.Count; i++)
                {
                    StopEffect (completedEffects[i].effect);
                }

                completedEffects.Clear ();
            }
        }

        //INFO: Возвращает активный эффект указанного типа или создает новый
        private ActiveEnemyEffect GetOrCreateActiveEnemyEffect (EnemyEffectType effectType, float duration, bool blocksMovement)
        {
            // At most one entry per type: a repeat call extends lifeTime to the larger of the two
            // values and never shortens it.
            var activeEffect = currentEffects.FirstOrDefault (e => e.effect == effectType);

            if (activeEffect == null)
            {
                activeEffect = new ActiveEnemyEffect ()
                {
                    effect = effectType,
                    lifeTime = duration,
                    blocksMovement = blocksMovement,
                };
                // Movement is blocked only when the entry is first created; a refresh leaves
                // canMove as it is.
                if (blocksMovement)
                {
                    follower.canMove = false;
                }
                currentEffects.Add (activeEffect);
            }
            activeEffect.lifeTime = Mathf.Max (activeEffect.lifeTime, duration);
            return activeEffect;
        }
    }
}
