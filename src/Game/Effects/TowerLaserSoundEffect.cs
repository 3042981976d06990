/*
 * Plays a three-part laser sound: a start clip, then a looping middle clip, then an end clip. Shot
 * and StopShooting only set shouldFire. FireRoutine compares that flag with isFiring and changes
 * state, waiting out the start and end clips in real time before it checks again. The coroutine is
 * started from a cleared state on each enable and stopped on disable.
 */
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.Effects
{
    public class TowerLaserSoundEffect : TowerShotSoundEffectBase
    {
        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        public AudioClip startLaserClip;
        public AudioClip midLaserClip;
        public AudioClip endLaserClip;

        private bool isFiring;
        private bool shouldFire;
        private Coroutine fireRoutine;

        private WaitForSecondsRealtime startLaserTime;
        private WaitForSecondsRealtime endLaserTime;

        protected override void Awake()
        {
            // The wait objects are built once and reused. They count unscaled time, so the waits
            // match the clip lengths regardless of Time.timeScale.
            startLaserTime = new WaitForSecondsRealtime(startLaserClip.length);
            endLaserTime = new WaitForSecondsRealtime(endLaserClip.length);
            base.Awake();
        }

        private void OnEnable()
        {
            isFiring = false;
            shouldFire = false;
            fireRoutine = StartCoroutine(FireRoutine());
        }

        private void OnDisable()
        {
            isFiring = false;
            shouldFire = false;
            StopCoroutine(fireRoutine);
            fireRoutine = null;
        }

        public override void Shot()
        {
            shouldFire = true;
        }

        public override void StopShooting()
        {
            shouldFire = false;
        }

        private IEnumerator FireRoutine()
        {
            while (true)
            {
                // If StopShooting is called during the loop, the next pass turns looping off,
                // plays the end clip and waits for it before a new start can happen.
                if (isFiring && !shouldFire)
                {
                    //stop
                    isFiring = false;
                    audioSource.loop = false;
                    SoundManager.PlaySound(audioSource, endLaserClip);
                    yield return endLaserTime;
                }

                if (!isFiring && shouldFire)
                {
                    //start up
                    isFiring = true;
                    SoundManager.PlaySound(audioSource, startLaserClip);
                    // shouldFire may turn false during this wait. The middle clip still starts,
                    // and the stop branch runs on the next pass.
                    yield return startLaserTime;

                    audioSource.loop = true;
                    SoundManager.PlaySound(audioSource, midLaserClip);
                }

                // Yielding one frame per pass keeps the endless loop from blocking the frame.
                yield return null;
            }
        }
    }
}
