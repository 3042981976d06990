/*
 * Fades a full-screen curtain image in or out and then runs a callback. Animated calls tween the
 * alpha over one second with iTween, ignoring the time scale. The tween calls CurtainAnimation on
 * each update and OnAnimatonComplited at the end, finding both by name. Non-animated calls set the
 * final alpha and run the callback at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.Controllers.Shared
{
    public class SceneTransitionViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/SceneTransitionViewController";

        [SerializeField]
        private Image curtain;

        private System.Action callback;

        // View Controller API
        public void ShowCurtain(bool animated, System.Action callback)
        {
            // Only one callback is kept: a second Show or Hide call replaces it, and the Stop in
            // Animate cancels any earlier tween.
            this.callback = callback;

            if (animated)
            {
                Animate(0, 1);
            }
            else
            {
                CurtainAnimation(1);
                OnAnimatonComplited();
            }
        }

        public void HideCurtain(bool animated, System.Action callback)
        {
            this.callback = callback;

            if (animated)
            {
                Animate(1, 0);
            }
            else
            {
                CurtainAnimation(0);
                OnAnimatonComplited();
            }
        }

        public void ChangeAlpha(float alpha)
        {
            var currentColor = curtain.color;
            curtain.color = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);
        }

        private void Animate(float from, float to)
        {
            iTween.Stop(this.gameObject);

            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", from,
                "to", to,
                "time", 1f,
                "ignoretimescale", true,
                "easetype", "linear",
                "onupdate", "CurtainAnimation",
                "oncomplete", "OnAnimatonComplited"
            ));
        }

        /// <summary>
        /// Must keep this name, because the tween finds it by string.
        /// </summary>
        private void CurtainAnimation(float newAlpha)
        {
            ChangeAlpha(newAlpha);
        }

        private void OnAnimatonComplited()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
