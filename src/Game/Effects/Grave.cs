/*
 * Shows a tappable grave with a one-shot reward, and returns it to the object pool when its
 * lifetime ends. ShowGrave stores the coin amount and callback, plays the pop animation, the
 * shared grave particle effect and a random popup sound, and schedules EndAnimationCallback for
 * when the clip ends. A tap calls GetReward once: it pays through the callback and spawns a
 * GraveReward, handing it Unspawn to call when it finishes. The graveReward field links these
 * paths, since it decides whether the animation end or the reward itself sends the grave back to
 * the pool.
 */
using System;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Scene;

namespace LORRETEC.Game.Effects
{
    public class Grave : MonoBehaviour
    {
        private const float GRAVE_VOLUME = 0.8f;
        public Animation animationClip;
        public TouchListener touchListener;
        public AudioClip[] gravePopupsAudios;

        private Action<int> graveRewardReachedCallback;
        private int graveRewardCoins;
        private GraveReward graveReward;

        private ObjectPoolManager ObjectPoolManager { get { return GameManager.Instance.ObjectPoolManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        private SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }

        private AudioSource audioSource;

        private void Awake ()
        {
            // Adds the grave's own 3D audio source: full spatial blend with linear rolloff, so the
            // popup plays at full volume within 2.5 units and fades to silence at 7.5 units.
            audioSource = gameObject.AddComponent<AudioSource> ();
            audioSource.playOnAwake = false;
            audioSource.loop = false;
            audioSource.spatialBlend = 1f;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.minDistance = 2.5f;
            audioSource.maxDistance = 7.5f;
        }

        private void OnEnable ()
        {
            touchListener.Tapped += TappedHandler;
        }

        /// <summary>
        /// Unsubscribing keeps a pooled, inactive grave from reacting to taps.
        /// </summary>
        private void OnDisable ()
        {
            touchListener.Tapped -= TappedHandler;
            // A reward still on screen goes back to the pool and is cleared, so the next ShowGrave
            // starts with no reward.
            if (graveReward != null)
            {
                ObjectPoolManager.Unspawn (graveReward.gameObject);
                graveReward = null;
            }
        }

        /// <summary>
        /// The graveReward parameter is the coin amount and hides the field of the same name. The
        /// integer Random.Range excludes its upper bound, so every clip index can be picked, and
        /// the array must hold at least one clip.
        /// </summary>
        public void ShowGrave (int graveReward, Action<int> graveRewardReachedCallback)
        {
            this.graveRewardCoins = graveReward;
            this.graveRewardReachedCallback = graveRewardReachedCallback;
            animationClip.Play ();
            GlobalParticleSystem globalParticleSystem = DataManager.GetRegisterGameObject (GlobalEffectType.GraveEffect.ToString ()).GetComponent<GlobalParticleSystem> ();
            globalParticleSystem.Play (transform.position);
            this.CallbackAfterDelay (EndAnimationCallback, animationClip.clip.length);
            SoundManager.PlaySound(audioSource, gravePopupsAudios[UnityEngine.Random.Range(0, gravePopupsAudios.Length)], GRAVE_VOLUME);
        }

        private void EndAnimationCallback ()
        {
            // While a spawned reward is still running, the grave stays up; that reward later calls
            // Unspawn itself through the callback passed in GetReward.
            if (graveReward == null || !graveReward.InPregress)
            {
                Unspawn ();
            }
        }

        //INFO: Возвращает обратно в пул
        private void Unspawn ()
        {
            // Reports whether the player tapped the grave before it disappeared.
            DataManager.PlayerSessionData.levelGameplayData.TombStoneDisappear (graveReward != null);
            ObjectPoolManager.Unspawn (gameObject);
        }

        private void GetReward ()
        {
            // Pays the coins before the reward object is spawned.
            graveRewardReachedCallback (graveRewardCoins);
            graveReward = ObjectPoolManager.Spawn (DataManager.GetCommonPrefabs ().graveRewardPrefab.gameObject).GetComponent<GraveReward> ();
            graveReward.SetUp (transform, Vector3.zero, graveRewardCoins, Unspawn);
        }

        //INFO: Вызывается при тапе на могилу, выдает награду, если она еще не выдана
        private void TappedHandler (object sender, EventArgs e)
        {
            // graveReward also marks the grave as already tapped, so only the first tap pays.
            if (graveReward == null)
            {
                GetReward ();
            }
        }
    }
}
