// Stand-in for the TouchScript plug-in's ReleaseGesture (not the real library): SimulateRelease raises Released at a screen position.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        public void SimulateRelease(Vector2 screenPosition)
        {
            if (MoveTouch(screenPosition))
            {
                Raise(Released);
            }
        }
    }
}
