/*
 * Animates the object's scale back and forth between two values with an iTween ping-pong tween,
 * then invokes a callback after a set number of loops. StartAnimation stores a base scale and the
 * difference to the target. iTween then feeds AnimateScale a value from 0 to 1, and
 * OnAnimateScaleComplited counts completions. ChangeScale applies the same proportional change to
 * every related transform, so they grow and shrink with the object.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class ScaleAnimation : MonoBehaviour
    {
        public Transform[] relatedTransforms;

        private Transform cachedTransform;
        private int loopLeft;
        private Action callback;

        private Vector3 baseScale;
        private Vector3 diffScale;

        private void Awake()
        {
            cachedTransform = GetComponent<Transform>();
        }

        public void StartAnimation(Vector3 fromScale, Vector3 toScale, float time, int loopCount, Action callback)
        {
            this.callback = callback;

            ChangeScale(fromScale);
            baseScale = fromScale;
            diffScale = toScale - fromScale;

            // Any tween already running on this object is stopped first, so a restart does not
            // overlap an earlier one.
            iTween.Stop(gameObject);
            // The count is doubled and decremented once per completion callback. For example,
            // loopCount 2 allows four callbacks before the stop.
            loopLeft = loopCount * 2;

            // iTween calls the update and complete handlers by method name, so renaming
            // AnimateScale or OnAnimateScaleComplited requires changing these strings. With
            // ignoretimescale false, the tween follows Time.timeScale.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0,
                                                   "to", 1f,
                                                   "time", time,
                                                   "ignoretimescale", false,
                                                   "easetype", iTween.EaseType.linear,
                                                   "looptype", iTween.LoopType.pingPong,
                                                   "onupdate", "AnimateScale",
                                                   "oncomplete","OnAnimateScaleComplited"));
        }

        private void AnimateScale(float newValue)
        {
            // This is linear interpolation. From (1,1,1) to (2,2,2), the value 0.5 gives
            // (1.5,1.5,1.5).
            ChangeScale(baseScale + diffScale * newValue);
        }

        private void OnAnimateScaleComplited()
        {
            loopLeft--;
            // Using <= also covers a loopCount of 0 or less: the first completion stops the tween
            // and fires the callback.
            if (loopLeft <= 0)
            {
                iTween.Stop(gameObject);
                if (callback != null)
                    callback();
            }
        }

        private void ChangeScale(Vector3 newValue)
        {
            // ratio is old scale divided by new scale, and each related scale is divided by it,
            // which multiplies it by new/old. For example, the object going from 1 to 2 gives a
            // ratio of 0.5, and a related scale of 3 becomes 6.
            var ratio = new Vector3(cachedTransform.localScale.x / newValue.x,
                                    cachedTransform.localScale.y / newValue.y,
                                    cachedTransform.localScale.z / newValue.z);

            cachedTransform.localScale = newValue;

            for (int i = 0; i < relatedTransforms.Length; i++)
            {
                relatedTransforms[i].localScale = new Vector3(relatedTransforms[i].localScale.x / ratio.x,
                                                              relatedTransforms[i].localScale.y / ratio.y,
                                                              relatedTransforms[i].localScale.z / ratio.z);
            }
        }
    }
}
