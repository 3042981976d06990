/*
 * Sinks a defeated enemy into the ground, then replaces it with a grave. StartAnimation records
 * the current position and the reward data, then starts a coroutine that lowers the object for
 * about one second. When the dive ends, a plain or golden grave is taken from the object pool at
 * the original spot and given the reward, and the caller's callback runs last. Disabling the
 * object stops the dive, so no grave appears and the callback is not called.
 */
using System;
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;

namespace LORRETEC.Game.Effects
{
    public class EnemyDeathAnimation : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Units per second downwards; over the one-second DIVE_TIME the object drops about 0.2
        /// units.
        /// </summary>
        private const float DIVE_SPEED = 0.2f;
        private const float DIVE_TIME = 1;

        #endregion

        #region Variables

        private Transform cachedTransform;
        /// <summary>
        /// Position when the dive started; the grave is placed here, not at the sunken position.
        /// </summary>
        private Vector3 deathPosition;

        private Action callback;
        private Coroutine diveCoroutine;
        private float timeLeft;

        private int graveReward;
        private bool isGoldGravestone;
        private Action<int> graveRewardReachedCallback;

        #endregion

        #region Properties

        private ObjectPoolManager ObjectPoolManager => GameManager.Instance.ObjectPoolManager;
        private DataManager DataManager => GameManager.Instance.DataManager;

        #endregion

        #region MonoBehaviour

        private void OnDisable()
        {
            if (diveCoroutine != null)
            {
                StopCoroutine(diveCoroutine);
                diveCoroutine = null;
            }
        }

        #endregion

        #region Public Methods

        public void StartAnimation(Action callback, Action<int> graveRewardReachedCallback, int graveReward, bool isGoldGravestone)
        {
            cachedTransform = transform;
            this.callback = callback;
            deathPosition = cachedTransform.position;

            this.graveReward = graveReward;
            this.isGoldGravestone = isGoldGravestone;
            this.graveRewardReachedCallback = graveRewardReachedCallback;

            // Stops a dive that is still running, so two coroutines never move the object at the
            // same time.
            if (diveCoroutine != null)
            {
                StopCoroutine(diveCoroutine);
            }

            diveCoroutine = StartCoroutine(Dive());
        }

        #endregion


        #region Private Methods

        private IEnumerator Dive()
        {
            timeLeft = 0;
            yield return null;
            // Elapsed time is summed frame by frame, so the loop ends on the first frame where it
            // reaches one second; at 60 fps that is about 60 steps of roughly 0.0033 units each.
            while (timeLeft < DIVE_TIME)
            {
                timeLeft += Time.deltaTime;
                cachedTransform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y - (Time.deltaTime * DIVE_SPEED), cachedTransform.position.z);
                yield return null;
            }

            diveCoroutine = null;
            CreateGrave(deathPosition, cachedTransform.rotation);
        }


        private void CreateGrave(Vector3 position, Quaternion rotation)
        {
            GameObject gravePrefab = isGoldGravestone ? DataManager.GetCommonPrefabs().goldenGraveVfxPrefab.gameObject : DataManager.GetCommonPrefabs().graveVfxPrefab.gameObject;
            Grave grave = ObjectPoolManager.Spawn(gravePrefab, position, rotation).GetComponent<Grave>();
            grave.ShowGrave(graveReward, graveRewardReachedCallback);

            if (callback != null)
            {
                callback();
            }
        }        

        #endregion
    }
}
