/*
 * A per-level view of a placed item: it drives an animator's dragging flag and close trigger, and
 * forwards enemy trigger enter and stay events to callbacks, but only while activated. Setup must
 * run before the view is activated or closed, since the callbacks are invoked without null checks.
 */
using UnityEngine;
using System;

namespace LORRETEC.Game.Effects
{
    public class CommonMapPowerupView : MonoBehaviour
    {
        private const string DRAGGING_KEY = "dragging";
        private const string CLOSE_KEY = "close";

        [SerializeField] private Animator animator;

        public Action closeAnimationCallback;
        public Action<Enemy, GameObject> onTriggerStayCallback;
        public Action<Enemy, GameObject> onTriggerEnterCallback;
        /// <summary>
        /// False while dragging or closing, so triggers in those states are ignored.
        /// </summary>
        public bool activated;

        public void Setup(Action closeAnimationCallback, Action<Enemy, GameObject> onTriggerStayCallback, Action<Enemy, GameObject> onTriggerEnterCallback)
        {
            this.closeAnimationCallback = closeAnimationCallback;
            this.onTriggerStayCallback = onTriggerStayCallback;
            this.onTriggerEnterCallback = onTriggerEnterCallback;
        }

        public void Dragging()
        {
            activated = false;
            if (animator != null)
            {
                animator.SetBool(DRAGGING_KEY, true);
            }
        }

        public void Dragged()
        {
            activated = true;
            if (animator != null)
            {
                animator.SetBool(DRAGGING_KEY, false);
            }
        }

        public void Close()
        {
            activated = false;
            if (animator != null)
            {
                animator.SetTrigger(CLOSE_KEY);
            }
            else
            {
                // Without an animator, the close finishes at once.
                closeAnimationCallback(); //just if the prefab has no animator.
            }
        }

        /// <summary>
        /// Forwards to the close callback given to Setup.
        /// </summary>
        private void CloseAnimationCallback()
        {
            closeAnimationCallback();
        }

        private void OnTriggerStay(Collider other)
        {
            if (activated)
            {
                var enemy = other.GetComponent<Enemy>();
                if (enemy != null)
                {
                    // Passes this view's own object as the sender, so the item can act on the view
                    // that was hit.
                    onTriggerStayCallback(enemy, gameObject);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (activated)
            {
                var enemy = other.GetComponent<Enemy>();
                if (enemy != null)
                {
                    // Called once when an enemy enters, unlike the stay callback, which repeats on
                    // every physics step while the enemy overlaps.
                    onTriggerEnterCallback(enemy, gameObject);
                }
            }
        }
    }
}
