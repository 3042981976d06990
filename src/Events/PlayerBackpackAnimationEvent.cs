/*
 * Runs the one stored callback when OnCloseEvent is called. SetCloseCallback replaces any earlier
 * callback, and with none set the call does nothing.
 */
using UnityEngine;
using System;

namespace LORRETEC.Events
{
    public class PlayerBackpackAnimationEvent : MonoBehaviour
    {
        private Action callback;
        
        public void SetCloseCallback(Action callback)
        {
            this.callback = callback;
        }

        public void OnCloseEvent()
        {
            if (callback != null)
                callback();
        }
    }
}
