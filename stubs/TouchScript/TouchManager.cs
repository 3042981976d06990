// Stand-in for the TouchScript plug-in's TouchManager (not the real library): counts the pointers on the screen and
// raises the pointer events of lifted pointers; a host or a test presses, releases and cancels pointers, as touches would.
using System;
using UnityEngine;

namespace TouchScript
{
    public class TouchManager : MonoBehaviour
    {
        private static TouchManager instance;

        public static TouchManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TouchManager>();
                }

                if (instance == null)
                {
                    instance = new GameObject("TouchManager").AddComponent<TouchManager>();
                }

                return instance;
            }
        }

        public event EventHandler<PointerEventArgs> PointersReleased;
        public event EventHandler<PointerEventArgs> PointersCancelled;
        public event EventHandler<PointerEventArgs> PointersRemoved;

        public int PressedPointersCount { get; private set; }

        public void SimulatePointersPressed(int count)
        {
            PressedPointersCount += count;
        }

        /// <summary>
        /// Lifts pointers: they are released, then removed from the screen.
        /// </summary>
        public void SimulatePointersReleased(int count)
        {
            count = Mathf.Min(count, PressedPointersCount);
            PressedPointersCount -= count;
            Raise(PointersReleased, count);
            Raise(PointersRemoved, count);
        }

        /// <summary>
        /// Cancels pointers (the system took them): they are cancelled, then removed from the screen.
        /// </summary>
        public void SimulatePointersCancelled(int count)
        {
            count = Mathf.Min(count, PressedPointersCount);
            PressedPointersCount -= count;
            Raise(PointersCancelled, count);
            Raise(PointersRemoved, count);
        }

        private void Raise(EventHandler<PointerEventArgs> handler, int count)
        {
            if (handler != null)
            {
                handler(this, new PointerEventArgs(count));
            }
        }
    }
}
