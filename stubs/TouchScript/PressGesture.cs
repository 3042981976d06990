// Stand-in for the TouchScript plug-in's PressGesture (not the real library): SimulatePress raises Pressed at a screen position.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        public void SimulatePress(Vector2 screenPosition)
        {
            if (MoveTouch(screenPosition))
            {
                Raise(Pressed);
            }
        }
    }
}
