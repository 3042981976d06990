/*
 * Publishes Tapped, Pressed and Released events. OnTap, OnPress and OnRelease raise them with this
 * listener as sender and EventArgs.Empty, and do nothing when no handler is subscribed.
 */
using System;
using UnityEngine;

namespace LORRETEC.Game.Camera
{
    public class TouchListener : MonoBehaviour
    {
        /// <summary>
        /// The explicit add and remove accessors store handlers in these private delegates, which
        /// the On methods invoke.
        /// </summary>
        private EventHandler<EventArgs> tapInvoker;
        private EventHandler<EventArgs> pressInvoker;
        private EventHandler<EventArgs> releaseInvoker;

        public event EventHandler<EventArgs> Tapped
        {
            add { tapInvoker += value; }
            remove { tapInvoker -= value; }
        }

        public event EventHandler<EventArgs> Pressed
        {
            add { pressInvoker += value; }
            remove { pressInvoker -= value; }
        }

        public event EventHandler<EventArgs> Released
        {
            add { releaseInvoker += value; }
            remove { releaseInvoker -= value; }
        }

        public void OnTap()
        {
            if (tapInvoker != null)
            {
                tapInvoker(this, EventArgs.Empty);
            }
        }
        public void OnPress()
        {
            if (pressInvoker != null)
            {
                pressInvoker(this, EventArgs.Empty);
            }
        }
        public void OnRelease()
        {
            if (releaseInvoker != null)
            {
                releaseInvoker(this, EventArgs.Empty);
            }
        }
    }
}
