/*
 * Placed defence that stops enemies touching its trigger, up to a count taken from the
 * descriptor's power at the item level. The first stopped enemy starts a lifetime countdown in
 * Update. The barrier closes when the countdown runs out or the count is used up.
 * CloseAnimationCallback then lifts the slowdown from enemies still alive.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
    public class BarrierDefenceItem : DefenseItemSceneObjectBase
    {
        /// <summary>
        /// Slowdown duration, so the stop lasts until it is lifted in CloseAnimationCallback.
        /// </summary>
        private const float STOP_TIME = float.MaxValue;
        private const float INCREASE_COLLIDER_STEP = 0.2f;
        private const float LIFE_TIME_DISABLED = -1f;

        #region Inspector fields

        [Header("Barrier settings")]
        [SerializeField]
        private float lifeTimeAfterActivation = 90f;

        #endregion

        private string slowEffectId;
        private int zombiesLeft;
        private List<Enemy> enemies;

        /// <summary>
        /// LIFE_TIME_DISABLED means no countdown runs, and Update skips the timer.
        /// </summary>
        private float lifeTime = LIFE_TIME_DISABLED;

        private void Update()
        {
            if (lifeTime != LIFE_TIME_DISABLED)
            {
                lifeTime -= Time.deltaTime;

                if (lifeTime <= 0)
                    Close();
            }
        }

        public override void Placed()
        {
            base.Placed();

            lifeTime = LIFE_TIME_DISABLED;
            // The id includes Time.time, so placements at different times get different ids and
            // the slowdown added here can be found again by the same id.
            slowEffectId = string.Format("{0}-{1}-{2}", gameObject.name, gameObject.name.GetHashCode(), Time.time);
            // Power is truncated: 3.9 stops 3 enemies, and a power of 0 closes the barrier on the
            // first enemy.
            zombiesLeft = (int)descriptor.GetItemPower(itemLevel);
            enemies = new List<Enemy>(zombiesLeft + 1);
        }

        public override void TriggerEnterCallbcak(Enemy enemy, GameObject sender)
        {
            // Only enemies that accept the slowdown are counted. The trigger box grows 0.2 along z
            // for each one.
            if (enemy.Slowdown(slowEffectId, 100f, STOP_TIME))
            {
                zombiesLeft--;

                BoxCollider box = sender.GetComponent<BoxCollider>();
                box.size = new Vector3(box.size.x, box.size.y, box.size.z + INCREASE_COLLIDER_STEP);

                // The timer starts with the first stopped enemy, not at placement.
                if (enemies.Any() == false)
                {
                    lifeTime = lifeTimeAfterActivation;
                }

                enemy.SetWalkingAnimation(false);
                enemies.Add(enemy);

                if (zombiesLeft <= 0)
                    Close();
            }
        }

        /// <summary>
        /// Dead enemies are skipped; living ones get slowdown 0 and walk again.
        /// </summary>
        public override void CloseAnimationCallback()
        {
            lifeTime = LIFE_TIME_DISABLED;
            foreach (var enemy in enemies)
            {
                if (enemy.GetHealth().IsDead == false)
                {
                    enemy.ModifySlowdown(slowEffectId, 0);
                    enemy.SetWalkingAnimation(true);
                }
            }

            base.CloseAnimationCallback();
        }

        private void Close()
        {
            currentView.Close();
        }
    }
}
