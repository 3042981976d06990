/*
 * Replays particle bursts at any world position from one shared, registered effect object. Awake
 * copies the first burst of each listed system, and Play emits that many particles at the given
 * point for every system. OnEnable registers the object with DataManager under its effect type
 * name, so other code such as LacrosseBulletEffect can look it up.
 */
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.Effects
{
    public class GlobalParticleSystem : MonoBehaviour
    {
        #region Variables

        public GlobalEffectType globalEffectType;
        public ParticleSystem[] graveParticleSystems;

        private ParticleSystem.Burst[] bursts;

        #endregion

        #region Properties

        private DataManager DataManager => GameManager.Instance.DataManager;

        #endregion

        #region Public Methods

        public void Play(Vector3 position)
        {
            ParticleSystem.EmitParams emitParams;
            emitParams = new ParticleSystem.EmitParams();
            emitParams.position = position;

            for (int i = 0; i < graveParticleSystems.Length; i++)
            {
                // Index i pairs each system with its own cached burst, and only the constant count
                // is used; a burst count of 12 emits 12 particles per call.
                graveParticleSystems[i].Emit(emitParams, (int)(bursts[i].count.constant));
            }
        }

        #endregion


        #region MonoBehaviour

        private void Awake()
        {
            // Each system needs at least one burst set up in its emission module for GetBurst(0).
            bursts = new ParticleSystem.Burst[graveParticleSystems.Length];
            for (int i = 0; i < graveParticleSystems.Length; i++)
            {
                bursts[i] = graveParticleSystems[i].emission.GetBurst(0);
            }
        }

        private void Start()
        {
            foreach (ParticleSystem particleSystem in graveParticleSystems)
            {
                //Force load on scene
                particleSystem.Emit(1);
                particleSystem.Clear();
            }
        }

        private void OnEnable()
        {
            DataManager.RegisterGameObject(globalEffectType.ToString(), gameObject);
        }

        private void OnDisable()
        {
            DataManager.UnregisterGameObject(globalEffectType.ToString());
        }

        #endregion
    }
}
