/*
 * Starts or stops a group of particle systems together. IsPlaying reports only the first system,
 * so the array needs at least one element, and that element stands for the group.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class SmokePuffsVfx : MonoBehaviour
    {
        public ParticleSystem[] particleSystems;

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

        public bool IsPlaying()
        {
            return particleSystems[0].isPlaying;
        }
    }
}
