using System;
using System.Collections;
using UnityEngine;

namespace LORRETEC
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Calls the callback once the given time (scaled) has passed, on the behaviour's coroutines.
        /// </summary>
        public static Coroutine CallbackAfterDelay(this MonoBehaviour behaviour, Action callback, float delay)
        {
            return behaviour.StartCoroutine(CallAfterDelay(callback, delay));
        }

        private static IEnumerator CallAfterDelay(Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }
    }
}
