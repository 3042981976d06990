/*
 * Event data for a double tap, holding its screen position. The setter is protected, so only this
 * class or its subclasses can change it.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Camera
{
    public class DoubleTapEventArgs : EventArgs
    {
        public DoubleTapEventArgs(Vector2 screenPosition)
        {
            ScreenPosition = screenPosition;
        }

        public Vector2 ScreenPosition { get; protected set; }
    }
}
