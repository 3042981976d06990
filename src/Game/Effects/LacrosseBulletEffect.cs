/*
 * Runs when a lacrosse tower bullet lands. It plays the shared hit particles at every listed
 * bullet point and drops a pooled toxic ground area under the target. The ground's damage is a
 * percentage of the bullet's damage, e.g. 25 percent of 40 gives 10.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.Effects
{
    public class LacrosseBulletEffect : TowerBulletEffectBase
    {
        #region Variables

        public Transform[] bulletTransforms;
        public float toxicGroundLifeTime;

        [Range(0, 100)]
        public float toxicGroundDamagePerSecondPercentOfTheTowerAttackDamage;

        #endregion


        #region Properties

        private DataManager DataManager => GameManager.Instance.DataManager;
        private ObjectPoolManager ObjectPoolManager => GameManager.Instance.ObjectPoolManager;

        #endregion


        #region Overrides

        public override void Execute(TowerBullet bullet)
        {
            // Looked up by name on each call; this finds the GlobalParticleSystem that registered
            // itself under the LacrosseHitEffect name while it was enabled.
            GlobalParticleSystem effect = DataManager.GetRegisterGameObject(GlobalEffectType.LacrosseHitEffect.ToString()).GetComponent<GlobalParticleSystem>();

            for (int i = 0; i < bulletTransforms.Length; i++)
            {
                effect.Play(bulletTransforms[i].position);
            }

            Enemy enemy = bullet.GetTarget();
            ObjectPoolManager.Spawn(DataManager.GetCommonPrefabs().lacrosseBeakerGroundPrefab.gameObject, enemy.transform.position, enemy.transform.rotation).GetComponent<LacrosseBeakerGround>().CreateToxicGround(toxicGroundLifeTime, (toxicGroundDamagePerSecondPercentOfTheTowerAttackDamage / 100) * bullet.GetDamage());
        }
        #endregion
    }
}
