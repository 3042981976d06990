/*
 * A pooled tower projectile whose shot is the particles of a particle system. Seek arms it with a
 * target and stats and starts both particle systems. Each frame, Update steers every live particle
 * toward the target's center. The first particle to come within hitRange applies damage and an
 * optional effect. Once the system has stopped and holds no particles, the object goes back to the
 * pool. The used and living flags, shared by Seek, Hit and DestroyBullet, allow one hit per Seek
 * and one unspawn.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Model;

namespace LORRETEC.Game
{
    public class CellTowerBullet : TowerBulletBase
    {
        ObjectPoolManager ObjectPoolManager
        {
            get { return GameManager.Instance.ObjectPoolManager; }
        }

        private const int MAX_PARTICLES = 50;

        /// <summary>
        /// World-space distance at which a particle counts as having reached the target point.
        /// </summary>
        public float hitRange = 0.05f;

        public ParticleSystem bulletParticleSystem;
        public ParticleSystem shotEffectParticleSystem;

        float speed;

        Enemy target;
        float maxLifeTime = 1.0f;
        float lifeTime;
        ParticleSystem.Particle[] particles;
        /// <summary>
        /// Last known target center; it is kept when the target becomes null, so particles still
        /// fly to that point.
        /// </summary>
        Vector3 targetPosition;
        float damage = 2.0f;
        float broadAttackRange = 1.0f;
        EnemyEffectType hitEffect;
        float hitEffectTime;

        /// <summary>
        /// Set by the first hit, so several particles reaching the target in the same or later
        /// frames deal damage only once per Seek.
        /// </summary>
        bool used = false;
        bool living = false;  // флаг "жива" для пулы

        public override float GetDamage()
        {
            return damage;
        }

        public override Enemy GetTarget()
        {
            return target;
        }

        public override void Seek(Enemy target, float damage, float broadAttackRange, float maxLifeTime,
            float speed, EnemyEffectType hitEffect, float hitEffectTime)
        {
            used = false;
            living = true;
            this.target = target;
            this.damage = damage;
            this.broadAttackRange = broadAttackRange;
            this.maxLifeTime = maxLifeTime;
            this.speed = speed;
            this.hitEffect = hitEffect;
            this.hitEffectTime = hitEffectTime;

            // The buffer is sized once from the system's max particles and reused across pool
            // cycles; GetParticles fills at most this many entries.
            if (particles == null)
            {
                particles = new ParticleSystem.Particle[bulletParticleSystem.main.maxParticles];
            }
            
            bulletParticleSystem.Play();
            shotEffectParticleSystem.Play();
        }

        public override void SetSpawnPoint(Transform spawnPoint)
        {
            transform.SetParent(spawnPoint, true);
        }

        void Update()
        {
            if (!living)
            {
                return;
            }
            
            if (target != null)
            {
                targetPosition = target.GetCenter().position;
            }

            var particlesCount = bulletParticleSystem.GetParticles(particles);

            // The bullet returns to the pool only when emission has finished and every particle is
            // gone; checking isPlaying keeps it from unspawning before the first particle appears.
            if (particlesCount == 0 && !bulletParticleSystem.isPlaying)
            {
                DestroyBullet();
            }

            for (var i = 0; i < particlesCount; i++)
            {
                var particle = particles[i];

                var distance = Vector3.Distance(targetPosition, particle.position);

                if (distance > hitRange)
                {
                    // MoveTowards never overshoots: with speed 10 and deltaTime 0.02, a particle
                    // moves 0.2 units or stops exactly on the target point.
                    particle.position = Vector3.MoveTowards(particle.position, targetPosition, Time.deltaTime * speed);
                    particle.rotation3D = Quaternion.LookRotation(particle.position - targetPosition).eulerAngles;
                }
                else
                {
                    // Zero lifetime makes the system drop the particle once SetParticles writes it
                    // back.
                    particle.remainingLifetime = 0.0f;
                    Hit();
                }

                // Particle is a struct, so the modified copy must be stored back into the array.
                particles[i] = particle;
            }

            bulletParticleSystem.SetParticles(particles, particlesCount);
        }

        void Hit()
        {
            if (used)
            {
                return;
            }

            used = true;
            // The hit is consumed before the null check, so a vanished target still uses up the
            // single hit.
            if (target == null)
            {
                return;
            }

            ApplyDamage(target);
            if(hitEffect != EnemyEffectType.None)
            {
                target.StartEffect(hitEffect, hitEffectTime);
            }
        }

        private void ApplyDamage(Enemy enemy)
        {
            // Damage below 0.01 is treated as no damage.
            if (damage < 0.01f)
            {
                return;
            }

            UnitHealth enemyHealth = enemy.GetHealth();
            if (enemyHealth != null)
            {
                enemyHealth.ApplyDamage(damage, Vector3.zero);
            }
        }

        void DestroyBullet()
        {
            // Keeps a repeated call from unspawning the same object twice.
            if (!living)
            {
                return;
            }

            living = false;
            ObjectPoolManager.Unspawn(gameObject);
        }
    }
}
