/*
 * Keeps camera angles and positions inside the configured horizontal and vertical ranges.
 * Positions are plainly clamped, while angles also handle ranges that wrap around. The
 * movementInsteadOfRotation flag and maxZoom are only stored here.
 */
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class CameraLimits
    {
        public float minHorizontalValue;
        public float maxHorizontalValue;

        public float minVerticalValue;
        public float maxVerticalValue;

        public bool movementInsteadOfRotation;

        public float maxZoom;

        public float CheckHorizontalAngle(float horizontalAngle)
        {
            return CheckAngle(horizontalAngle, minHorizontalValue, maxHorizontalValue);
        }

        public float CheckVerticalAngle(float verticalAngle)
        {
            return CheckAngle(verticalAngle, minVerticalValue, maxVerticalValue);
        }

        public float CheckHorizontalPosition(float x)
        {
            return Mathf.Clamp(x, minHorizontalValue, maxHorizontalValue);
        }

        public float CheckVerticalPosition(float y)
        {
            return Mathf.Clamp(y, minVerticalValue, maxVerticalValue);
        }

        /// <summary>
        /// When min &lt; max this is a plain clamp. Otherwise the allowed arc wraps, so angles at
        /// or above min or at or below max pass, and an angle in the gap snaps to the nearer edge
        /// by comparing it with the midpoint. Example: min 300, max 60, angle 100 gives 60 because
        /// the midpoint 180 &gt; 100, while angle 250 gives 300. With min equal to max the gap is
        /// empty and every angle comes back unchanged.
        /// </summary>
        private float CheckAngle(float angle, float min, float max)
        {
            if (min < max)
            {
                return Mathf.Clamp(angle, min, max);
            }

            if (angle > max && angle < min)
            {
                if ((min + max) / 2 > angle)
                {
                    return max;
                }

                return min;
            }

            return angle;
        }
    }
}
