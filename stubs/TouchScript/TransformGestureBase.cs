// Stand-in for the TouchScript plug-in's transform gesture base (not the real library): a drag, pinch or twist
// reported as TransformStarted, Transformed and TransformCompleted with the frame's deltas; Type limits the
// kinds of change the gesture reports.
using System;
using UnityEngine;

namespace TouchScript.Gestures.TransformGestures
{
    public abstract class TransformGestureBase : Gesture
    {
        [Flags]
        public enum TransformType
        {
            Translation = 1,
            Rotation = 2,
            Scaling = 4
        }

        public event EventHandler<EventArgs> TransformStarted;
        public event EventHandler<EventArgs> Transformed;
        public event EventHandler<EventArgs> TransformCompleted;

        public TransformType Type { get; set; } = TransformType.Translation | TransformType.Rotation | TransformType.Scaling;

        /// <summary>Screen movement of the touch since the last Transformed.</summary>
        public Vector3 DeltaPosition { get; private set; }

        /// <summary>Scale factor since the last Transformed (1 is no change).</summary>
        public float DeltaScale { get; private set; } = 1f;

        /// <summary>Rotation in degrees since the last Transformed.</summary>
        public float DeltaRotation { get; private set; }

        private bool transforming;

        public void SimulateTransformStart(Vector2 screenPosition)
        {
            if (!MoveTouch(screenPosition))
            {
                return;
            }

            PreviousScreenPosition = screenPosition;
            ResetDeltas();
            transforming = true;
            Raise(TransformStarted);
        }

        /// <summary>
        /// Moves the touch to screenPosition, pinching by deltaScale and twisting by deltaRotation
        /// degrees; starts the transform first if it has not started.
        /// </summary>
        public void SimulateTransform(Vector2 screenPosition, float deltaScale = 1f, float deltaRotation = 0f)
        {
            if (!transforming)
            {
                SimulateTransformStart(ScreenPosition);
            }

            if (!MoveTouch(screenPosition))
            {
                return;
            }

            DeltaPosition = (Type & TransformType.Translation) != 0 ? (Vector3)(ScreenPosition - PreviousScreenPosition) : Vector3.zero;
            DeltaScale = (Type & TransformType.Scaling) != 0 ? deltaScale : 1f;
            DeltaRotation = (Type & TransformType.Rotation) != 0 ? deltaRotation : 0f;
            Raise(Transformed);
        }

        public void SimulateTransformComplete()
        {
            if (!transforming || !isActiveAndEnabled)
            {
                return;
            }

            transforming = false;
            ResetDeltas();
            Raise(TransformCompleted);
        }

        private void ResetDeltas()
        {
            DeltaPosition = Vector3.zero;
            DeltaScale = 1f;
            DeltaRotation = 0f;
        }
    }
}
