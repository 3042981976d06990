/*
 * Base for tower shot sound components. Awake adds and sets up the 3D AudioSource that subclasses
 * play through, and subclasses implement Shot and StopShooting. A subclass that overrides Awake
 * must call base.Awake, or audioSource is never created.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public abstract class TowerShotSoundEffectBase : MonoBehaviour
    {
        protected AudioSource audioSource;

        public abstract void Shot();
        public abstract void StopShooting();

        protected virtual void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.loop = false;
            // A spatialBlend of 1 makes the sound fully positional. With linear rolloff, it plays
            // at full volume within 2.5 units and is silent beyond 9.5.
            audioSource.spatialBlend = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.minDistance = 2.5f;
            audioSource.maxDistance = 9.5f;
            audioSource.volume = 1.0f;
        }
    }
}
