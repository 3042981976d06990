/*
 * Runs the one stored callback when ShotAnimationEvent is called. SetCallback replaces any earlier
 * callback, and with none set the call does nothing.
 */
using System;
using UnityEngine;

namespace LORRETEC.Events
{
    public class TowerShootAnimationEvent : MonoBehaviour
    {
        private Action callback;

        public void SetCallback(Action callback)
        {
            this.callback = callback;
        }

        public void ShotAnimationEvent()
        {
            if (callback != null)
                callback();
        }
    }
}
