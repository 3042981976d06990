/*
 * Tracks a unit's health and shield, regenerates health over time, applies incoming damage and
 * reports death once through a callback. Initialize arms the callback and refills health and
 * shield. ApplyDamage then drains the shield before health; when health reaches zero, it marks the
 * unit dead and disables the component, which also stops regeneration. A pooled health bar is
 * attached while the unit is enabled and refreshed after changes, and an optional pooled particle
 * effect plays at each hit.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Ui.Scene;

namespace LORRETEC.Game {
    public class UnitHealth : MonoBehaviour {
        public float maxHealth = 100;
        public float health = 100;

        public float maxShield = 0;
        public float shield = 0;

        public float regenerateSpeed = 0;

        //InitialHealthBar
        public Vector3 healthBarOffset = new Vector3(0, 0.5f, 0);

        public bool invincible = false;

        public GameObject shieldPrefab;
        public GameObject damagePrefab;

        public bool damageEffectCentered = true;
        public Transform damageEffectTransform;

        private UnitHealthBar unitHealthBar;
        private Action deathCallback;

        private ParticleSystem _damageEffect;
        private float _damageEffectCenterYOffset;
        /// <summary>
        /// Estimated horizontal radius of the collider, used to push off-centre hit effects
        /// outward; it stays 1 until Awake measures the collider.
        /// </summary>
        private float _colliderRadiusHeuristic = 1f;

        private bool isDead = false;

        public bool IsDead {
            get { return isDead; }
        }

        private ObjectPoolManager ObjectPoolManager {
            get { return GameManager.Instance.ObjectPoolManager; }
        }

        private DataManager DataManager {
            get { return GameManager.Instance.DataManager; }
        }

        void Awake() {
            // Needs a Collider on this object when a damage prefab is set.
            if (damagePrefab)
            {
                if (damageEffectTransform == null)
                {
                    damageEffectTransform = transform;
                }
                GameObject damageEffectGo = ObjectPoolManager.Spawn(damagePrefab, Vector3.zero, Quaternion.identity);
                damageEffectGo.transform.parent = damageEffectTransform;
                damageEffectGo.transform.localPosition = Vector3.zero;

                _damageEffect = damageEffectGo.GetComponent<ParticleSystem>();
                
                var cBounds = GetComponent<Collider>().bounds;
                Vector2 colliderSizeXZ = new Vector2(cBounds.extents.x, cBounds.extents.z);
                // Example: extents of 0.4 on X and 0.3 on Z give a vector length of 0.5 and a
                // radius estimate of 0.25; the Y extent becomes the effect's height offset.
                _colliderRadiusHeuristic = colliderSizeXZ.magnitude * 0.5f;
                _damageEffectCenterYOffset = cBounds.extents.y;
            }
        }
        
        void OnEnable() {
            // Spawned once per enable and returned to the pool in OnDisable, so a disabled unit
            // holds no bar.
            if(unitHealthBar == null) {
                unitHealthBar = ObjectPoolManager.Spawn(DataManager.GetCommonPrefabs().unitHealthBarPrefab.gameObject, transform).GetComponent<UnitHealthBar>();
                unitHealthBar.SetUp(transform, healthBarOffset);
            }

            UpdateHealthUi();
        }

        void OnDisable() {
            if (unitHealthBar != null) {
                ObjectPoolManager.Unspawn(unitHealthBar.gameObject);
                unitHealthBar = null;
            }
        }

        void Update() {
            if (isDead) {
                return;
            }
            
            // regenerateSpeed is a fraction of maxHealth per second: 0.05 with maxHealth 100 heals
            // 5 per second, capped at maxHealth.
            health += regenerateSpeed * maxHealth * Time.deltaTime;
            health = Mathf.Min(health, maxHealth);
            if (regenerateSpeed > 0)
                UpdateHealthUi();
        }

        /// <summary>
        /// Resets a unit for use or reuse. isDead is cleared last, and the shield visual is shown
        /// only when the refilled shield exceeds 0.01.
        /// </summary>
        public void Initialize(Action deathCallback) {
            enabled = true;
            this.deathCallback = deathCallback;
            health = maxHealth;
            shield = maxShield;
            if (shieldPrefab != null && shield > 0.01f) {
                shieldPrefab.SetActive(true);
            }
            UpdateHealthUi();
            if(unitHealthBar != null) {
                unitHealthBar.UpdateOffset(healthBarOffset);
            }
            isDead = false;
        }

        public void ChangeOffset(Vector3 healthBarOffset) {
            this.healthBarOffset = healthBarOffset;
            if(unitHealthBar != null) {
                unitHealthBar.UpdateOffset(healthBarOffset);
            }
        }

        public void ApplyDamage(float amount, Vector3 fromDirection) {
            if (invincible) {
                return;
            }

            if (isDead) {
                return;
            }

            if (amount <= 0) {
                return;
            }

            // The shield takes the whole hit while it is above 0.01, and damage beyond it is not
            // carried into health. Example: a shield of 5 and a hit of 20 leave the shield at 0
            // and health unchanged.
            if (shield > 0.01f) {
                shield -= amount;
                if (shield < 0) {
                    shield = 0;
                    if (shieldPrefab != null && shieldPrefab.activeInHierarchy) {
                        shieldPrefab.SetActive(false);
                    }
                }
            }
            else {
                health -= amount;
                // The shield visual is hidden whenever health takes damage.
                if (shieldPrefab != null && shieldPrefab.activeInHierarchy) {
                    shieldPrefab.SetActive(false);
                }
            }

            if (_damageEffect)
            {
                _damageEffect.transform.rotation = Quaternion.LookRotation(fromDirection,Vector3.up);
                if (!damageEffectCentered)
                {
                    var projectedDirection = fromDirection;
                    projectedDirection.y = 0;
                    // Places the effect at collider mid-height, shifted horizontally along the hit
                    // direction by the radius estimate; the shift grows with the direction
                    // vector's length.
                    _damageEffect.transform.position = transform.position + Vector3.up*_damageEffectCenterYOffset + _colliderRadiusHeuristic * projectedDirection;
                }
                _damageEffect.Emit(10);
            }

            // Reached only once: later calls return early on isDead, so the callback runs a single
            // time, and disabling the component stops Update.
            if (health <= 0) {
                health = 0;
                isDead = true;
                enabled = false;
                if (deathCallback != null) {
                    deathCallback();
                }
            }

            UpdateHealthUi();
        }

        private void UpdateHealthUi() {
            if(unitHealthBar != null) {
                // With maxShield 0, shield / maxShield is 0/0, which is NaN in float arithmetic;
                // the third argument is then false.
                unitHealthBar.UpdateView(health / maxHealth, shield / maxShield, maxShield > 0.01f);
            }
        }
    }
}
