/*
 * Plays a looping 3D ambient sound on this object once the game has finished starting. Start
 * launches a coroutine that waits frame by frame until GameManager reports ready. It then adds and
 * configures an AudioSource and hands the clip to SoundManager to loop. Disabling the object asks
 * SoundManager to stop the loop, and enabling it again restarts the loop.
 */
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.Effects
{
    public class LoopSoundEffect : MonoBehaviour
    {
        #region Variables

        public AudioClip audioClip;
        public float volume;
        public float minDistance = 2.5f;
        public float maxDistance = 9.5f;

        private AudioSource audioSource;

        #endregion


        #region Properties

        private SoundManager SoundManager => GameManager.Instance.SoundManager;
        private bool IsReady => GameManager.Instance.IsReady;

        #endregion


        #region MonoBehaviour

        void Start()
        {
            StartCoroutine(Initialize());
        }

        private void OnEnable()
        {
            if (audioSource != null)
                SoundManager.PlaySoundLoop(audioSource, audioClip, volume);
        }

        private void OnDisable()
        {
            SoundManager.StopSoundLoop(audioSource);
        }

        #endregion


        #region Private Methods

        private IEnumerator Initialize()
        {
            while (!IsReady)
            {
                yield return null;
            }

            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.spatialBlend = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            // Volume fades linearly from full at minDistance to silent at maxDistance, 2.5 to 9.5
            // units by default.
            audioSource.minDistance = minDistance;
            audioSource.maxDistance = maxDistance;

            SoundManager.PlaySoundLoop(audioSource, audioClip, volume);
        }

        #endregion
    }
}
