// Stand-in for the TouchScript plug-in's LongPressGesture (not the real library): SimulateLongPress raises LongPressed,
// as a touch held for TimeToPress seconds would.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class LongPressGesture : Gesture
    {
        public event EventHandler<EventArgs> LongPressed;

        public float TimeToPress { get; set; } = 1f;

        public void SimulateLongPress(Vector2 screenPosition)
        {
            if (MoveTouch(screenPosition))
            {
                Raise(LongPressed);
            }
        }
    }
}
