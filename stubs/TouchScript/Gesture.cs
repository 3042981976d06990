// Stand-in for the TouchScript plug-in's Gesture base class (not the real library): a component that keeps the
// touch's screen position; a host or a test drives each gesture through its Simulate method, as a touch would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        private readonly List<Gesture> friendlyGestures = new List<Gesture>();

        public Vector2 ScreenPosition { get; protected set; }

        public Vector2 PreviousScreenPosition { get; protected set; }

        /// <summary>
        /// Friendly gestures may be recognized together with this one; friendship goes both ways.
        /// </summary>
        public void AddFriendlyGesture(Gesture gesture)
        {
            if (gesture == null || gesture == this || friendlyGestures.Contains(gesture))
            {
                return;
            }

            friendlyGestures.Add(gesture);
            gesture.AddFriendlyGesture(this);
        }

        /// <summary>
        /// Moves the touch to a screen position. A disabled or inactive gesture recognizes
        /// nothing, so it returns false and no event may be raised.
        /// </summary>
        protected bool MoveTouch(Vector2 screenPosition)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }

            PreviousScreenPosition = ScreenPosition;
            ScreenPosition = screenPosition;
            return true;
        }

        protected void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
