/*
 * Plays a logo animation with a sound and forwards the animation's end event to the caller's
 * callback.
 */
using UnityEngine;

using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class SolteRiaLogoViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/SolteRiaLogoViewController";

        public RalviMexLogoAnimationEvent ralviMexLogoAnimationEvent;
        public AudioClip neonAudio;

        private NavigationItem self;
        private System.Action endAnimationCallback;

        private SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }

        // View Controller API
        public void SetControllerData(NavigationItem self, System.Action endAnimationCallback)
        {
            this.self = self;
            this.endAnimationCallback = endAnimationCallback;

            // Registers EndAnimationCallback with the animation event component, which in turn
            // runs the stored callback if one was given.
            ralviMexLogoAnimationEvent.SetCallback(this.EndAnimationCallback);
            // The sound starts at setup, not when the animation event fires.
            SoundManager.PlayUISound(neonAudio, false);
        }

        public void EndAnimationCallback()
        {
            if (endAnimationCallback != null)
            {
                endAnimationCallback();
            }
        }
    }
}
