/*
 * Runs a pooled poison patch that damages and marks enemies standing in it until its time runs
 * out. CreateToxicGround arms it with a lifetime and damage per second, starts the particle
 * systems and records their emission rates. Trigger enter and exit keep the list of enemies
 * inside. Each Update counts the lifetime down, thins the particle emission in the second half,
 * and gives every living enemy in the list the SmokePuffs effect and a frame's share of damage.
 * When the time is up, DeleteToxicGround clears the effect from those enemies, restores emission
 * and returns the object to the pool. The fading flag keeps Update idle before arming and after
 * deletion.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Model;

namespace LORRETEC.Game
{
    public class LacrosseBeakerGround : MonoBehaviour
    {
        /// <summary>
        /// Emission starts thinning once the remaining lifetime falls below half, and stops
        /// entirely in the last 2 seconds.
        /// </summary>
        private const float START_FADING_PERCENT = 0.5f;
        private const float LIFE_TIME_EMISSION_ZERO = 2f;
        private const EnemyEffectType ENEMY_EFFECT = EnemyEffectType.SmokePuffs;
        /// <summary>
        /// Short and refreshed every frame, so the smoke effect stays on while an enemy is inside
        /// and ends about a second after a frame in which it was not refreshed.
        /// </summary>
        private const float ENEMY_EFFECT_DURATION = 1f;

        public ParticleSystem[] particleSystems;

        private float[] originalEmissionRates;
        private float damagePerSecond;

        private float maxLifeTime;
        private float lifeTime;

        private readonly List<Enemy> enemies = new List<Enemy>(40);

        /// <summary>
        /// Starts true so an unarmed, freshly spawned patch does nothing in Update.
        /// </summary>
        private bool fading = true;

        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        private ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }

        private void Update()
        {
            if (fading)
            {
                return;
            }

            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0f)
            {
                // Setting the flag before deleting stops any further ticks once the patch has been
                // returned to the pool.
                fading = true;
                DeleteToxicGround();
                return;
            }

            float lifeTimePercent = lifeTime / maxLifeTime;

            if (lifeTimePercent < START_FADING_PERCENT)
            {
                // Example: with a 10-second lifetime, 4 seconds left gives a 0.4 multiplier, and
                // 1.5 seconds left gives 0.
                SetRateMultiplier(lifeTime < LIFE_TIME_EMISSION_ZERO ? 0f : lifeTimePercent);
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].GetHealth().IsDead)
                {
                    enemies[i].StartEffect(ENEMY_EFFECT, ENEMY_EFFECT_DURATION);
                    // Damage scales with frame time, so the total per second matches
                    // damagePerSecond at any frame rate.
                    enemies[i].GetHealth().ApplyDamage(damagePerSecond * Time.deltaTime, Vector3.zero);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Enemy")
            {
                Enemy enemy = other.GetComponent<Enemy>();

                // Duplicate enter events are ignored. An existing smoke effect is stopped first,
                // so this patch's one-second refreshes start fresh.
                if (!enemies.Any(e => e == enemy))
                {
                    enemy.StopEffect(ENEMY_EFFECT);
                    enemies.Add(enemy);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Enemy")
            {
                Enemy enemy = other.GetComponent<Enemy>();
                // Called even for enemies that were never added; List.Remove simply returns false
                // then.
                enemy.StopEffect(ENEMY_EFFECT);
                enemies.Remove(enemy);
            }
        }

        public void CreateToxicGround(float lifeTime, float damagePerSecond)
        {
            this.lifeTime = lifeTime;
            this.maxLifeTime = lifeTime;
            this.damagePerSecond = damagePerSecond;

            // The rate array is allocated once and reused across pooled uses.
            if (originalEmissionRates == null)
            {
                originalEmissionRates = new float[particleSystems.Length];
            }

            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Play();
                // The rates are read after Play on each use; DeleteToxicGround resets the
                // multiplier to 1, so the values read here are the unreduced ones.
                originalEmissionRates[i] = particleSystems[i].emission.rateOverTimeMultiplier;
            }

            fading = false;
        }

        private void DeleteToxicGround()
        {
            //INFO: Перед тем как удалить эффект, мы удаляем все эффекты с врагов
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].StopEffect(ENEMY_EFFECT);
            }

            enemies.Clear();

            // Restores full emission, so the next CreateToxicGround records the unreduced rates
            // and the reused patch does not start thinned.
            SetRateMultiplier(1f);

            ObjectPoolManager.Unspawn(gameObject);
        }

        private void SetRateMultiplier(float value)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem.EmissionModule emission = particleSystems[i].emission;
                // EmissionModule is a struct that writes through to its particle system, so
                // assigning the copy changes the system.
                emission.rateOverTimeMultiplier = originalEmissionRates[i] * value;
            }
        }
    }
}
