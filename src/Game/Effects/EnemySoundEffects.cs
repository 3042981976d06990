/*
 * Plays an enemy's positional sounds: left and right footsteps, a texting clip, recurring groans
 * and a death cry. Awake adds two 3D audio sources, one for footsteps and a wider one for
 * everything else. Footsteps, groans and death sounds first ask SoundManager for permission, and
 * the object is registered with SoundManager while it is enabled. Update keeps a countdown that
 * triggers the next groan attempt.
 */
using UnityEngine;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.Effects
{
    public class EnemySoundEffects : MonoBehaviour
    {
        #region Constants

        private const float STEPS_VOLUME = 1f;
        private const float TEXTING_VOLUME = 1f;
        private const float GROAN_VOLUME = 0.8f;
        private const float DEATH_VOLUME = 1f;

        private const float MIN_GROAN_INTERVAL = 1.5f; // Минимальный интервал между стонами в секундах
        private const float MAX_GROAN_INTERVAL = 5f;   // Максимальный интервал между стонами
        #endregion

        #region Variables

        public AudioClip[] stepLeftClips;
        public AudioClip[] stepRightClips;
        public AudioClip textingClip;
        public AudioClip[] groanClips;
        public AudioClip[] deathClips;

        private AudioSource stepsAudioSource;
        private AudioSource mainAudioSource;
        /// <summary>
        /// Seconds until the next groan attempt; zero or below means try now.
        /// </summary>
        private float nextGroanTimer = 0f;

        #endregion

        #region Properties

        private SoundManager SoundManager => GameManager.Instance.SoundManager;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            // Footsteps fade out linearly by 5.5 units and the other sounds by 7, both starting to
            // fade at 2.5.
            stepsAudioSource = CreateAudioSource(5.5f);
            mainAudioSource = CreateAudioSource(7f);
        }

        private void OnEnable()
        {
            SoundManager.RegisterStepsAudioSource(transform);
            // Resetting to zero makes the first Update after enabling try a groan at once.
            nextGroanTimer = 0;
        }

        private void OnDisable()
        {
            SoundManager.UnregisterStepsAudioSource(transform);
        }

        /// <summary>
        /// When a groan is allowed, the wait is the clip length plus a random 1.5 to 5 seconds,
        /// e.g. a 2 s clip and a roll of 3 gives 5 s; when refused, the length is 0, so the next
        /// try comes 1.5 to 5 s later.
        /// </summary>
        private void Update()
        {
            // Проверяем, наступило ли время для следующего стона
            if (nextGroanTimer <= 0)
            {
                // Воспроизводим случайный стон
                float groanLength = PlayGroanSound();

                // Устанавливаем случайный интервал до следующего стона
                nextGroanTimer = groanLength + Random.Range(MIN_GROAN_INTERVAL, MAX_GROAN_INTERVAL);
            }
            else
            {
                // Уменьшаем таймер
                nextGroanTimer -= Time.deltaTime;
            }
        }

        #endregion

        #region Public Methods

        public void PlayLeftStepSound()
        {
            if (SoundManager.CanPlayStepSound(transform))
            {
                SoundManager.PlaySound(stepsAudioSource, GetRandomClip(stepLeftClips), STEPS_VOLUME);
            }
        }

        public void PlayRightStepSound()
        {
            if (SoundManager.CanPlayStepSound(transform))
            {
                SoundManager.PlaySound(stepsAudioSource, GetRandomClip(stepRightClips), STEPS_VOLUME);
            }
        }

        public void PlayTextingSound()
        {
            SoundManager.PlaySound(mainAudioSource, textingClip, TEXTING_VOLUME);
        }

        public float PlayGroanSound()
        {
            if (SoundManager.CanPlayGroanSound(transform))
            {
                AudioClip groanClip = GetRandomClip(groanClips);
                SoundManager.PlaySound(mainAudioSource, groanClip, GROAN_VOLUME);
                // The returned length lets Update wait until this clip has finished before the
                // random gap starts.
                return groanClip.length;
            }
            return 0f;
        }

        public void PlayDeathSound()
        {
            if (SoundManager.CanPlayDeathSound())
            {
                SoundManager.PlaySound(mainAudioSource, GetRandomClip(deathClips), DEATH_VOLUME);
                // Reports the play back to SoundManager right after it starts.
                SoundManager.DeathSoundWasPlayed();
            }
        }

        #endregion

        #region Private Methods

        private AudioClip GetRandomClip(AudioClip[] clips)
        {
            // The int overload of Random.Range excludes the upper bound, so indices run from 0 to
            // Length-1; an empty array throws.
            return clips[Random.Range(0, clips.Length)];
        }

        private AudioSource CreateAudioSource(float maxDistance)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();

            // Clips play only on demand, not on awake and not looping, fully 3D with a linear fade
            // between 2.5 and the given maximum.
            source.playOnAwake = false;
            source.loop = false;
            source.spatialBlend = 1;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 2.5f;
            source.maxDistance = maxDistance;

            return source;
        }

        #endregion
    }
}
