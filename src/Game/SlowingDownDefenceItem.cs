/*
 * Defense item that slows enemies that touch its trigger and shrinks as it uses up charges. When
 * placed, it gets an effect id for this placement and a charge count from the descriptor's power
 * at its level. Each enemy that accepts the slowdown uses one charge and lowers the target scale,
 * and Update eases the view's scale toward that target. When the charges reach zero, the view is
 * closed.
 */
using System;
using UnityEngine;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Game
{
	/// <summary>
	/// Class contains logic of the slowing down device
	/// </summary>
    public class SlowingDownDefenceItem : DefenseItemSceneObjectBase
    {       
        [SerializeField]
        [Range(0f, 100f)]
        private float slowPercent;

        [Header("Slowing down settings")]
        [SerializeField]
        private float slowTime = 3f;

        private const float SCALE_SPEED = 0.1f;

        string slowEffectId;
        int zombiesLeft;
        Vector3 scalePerZombie;
        Vector3 targetScale;

        void Update()
        {
            if (activated && currentView.transform.localScale != targetScale)
            {
                // The scale moves toward the target at 0.1 units per second, so the shrink lags
                // behind the charges used.
                currentView.transform.localScale = Vector3.MoveTowards(currentView.transform.localScale, targetScale, SCALE_SPEED * Time.deltaTime);
            }
        }

        public override void Placed()
        {
            base.Placed();

            // Name, name hash and placement time together make an id specific to this placement,
            // which is what Enemy.Slowdown receives.
            slowEffectId = string.Format("{0}-{1}-{2}", gameObject.name, gameObject.name.GetHashCode(), Time.time);
            zombiesLeft = (int)descriptor.GetItemPower(itemLevel);

            // Each charge shrinks X and Z by 1 / (charges × 1.1). With 10 charges that is about
            // 0.091 each, or about 0.91 in total, so a starting scale of 1 ends near 0.09 rather
            // than 0.
            float scaleChangeByZombie = (float)(1.0 / (zombiesLeft * 1.1));
            scalePerZombie = new Vector3(scaleChangeByZombie, 0, scaleChangeByZombie);
            targetScale = currentView.transform.localScale;
        }

        public override void TriggerStayCallbcak(Enemy enemy, GameObject sender)
        {
            // A charge is spent only when Slowdown returns true.
            if(enemy.Slowdown(slowEffectId, slowPercent, slowTime))
            {
                zombiesLeft--;
                targetScale -= scalePerZombie;

                if (zombiesLeft <= 0)
                {
                    currentView.Close();
                }
            }
        }
    }
}
