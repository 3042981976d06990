/*
 * Starts or stops every particle system in the editor-assigned array together, in array order.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
	public class ElectricHitVfx : MonoBehaviour
	{
        public ParticleSystem[] particleSystems;

        /// <summary>
        /// An empty array makes both methods do nothing.
        /// </summary>
        public void StartEffect()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Play();
            }
        }

        public void StopEffect()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
            }
        }
    }
}
