// Stand-in for the TouchScript plug-in's TapGesture (not the real library): SimulateTap raises Tapped at a screen position.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        public void SimulateTap(Vector2 screenPosition)
        {
            if (MoveTouch(screenPosition))
            {
                Raise(Tapped);
            }
        }
    }
}
