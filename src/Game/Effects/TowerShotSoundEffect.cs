/*
 * Plays a randomly chosen shot clip on each Shot. If a reload clip is assigned, it plays once on
 * the first StopShooting after a shot. needReload makes repeated StopShooting calls without a new
 * shot play nothing.
 */
using UnityEngine;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.Effects
{
    public class TowerShotSoundEffect : TowerShotSoundEffectBase
    {
        public AudioClip[] shotClips;

        [Tooltip("Optional. Plays after the shot, if the target has changed")]
        public AudioClip fullReloadClip;

        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        private bool needReload;

        public override void Shot()
        {
            SoundManager.PlaySound(audioSource, GetAudioClip());
            needReload = true;
        }

        public override void StopShooting()
        {
            if (fullReloadClip != null && needReload)
            {
                needReload = false;
                SoundManager.PlaySound(audioSource, fullReloadClip);
            }
        }

        private AudioClip GetAudioClip()
        {
            // The integer overload of Random.Range excludes its upper bound, so every index from 0
            // to Length-1 can be picked.
            return shotClips[Random.Range(0, shotClips.Length)];
        }
    }
}
