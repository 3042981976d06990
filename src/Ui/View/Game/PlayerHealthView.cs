/*
 * Sets the health bar fill and plays one blink of the refill effect whenever health rises.
 * SetHealth queues the blink and Update plays it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class PlayerHealthView : MonoBehaviour
    {
        [SerializeField] private Image healthBarImage;
        [SerializeField] private GameObject refillEffectGameObject;
        [SerializeField] private float blinkInterval;

        private bool animationRefillTrigger = false;
        private float nextAnimationTime = 0;
        private float animationTime = 0;
        /// <summary>
        /// Starts at 1, which is a full bar in fillAmount terms, so the first value only animates
        /// if it is above 1.
        /// </summary>
        private float prevHealthValue = 1;

        void Update()
        {
            if (!animationRefillTrigger) 
            {
                return;
            }
            // Blink trace with interval b: the first frame drops below 0 and loads 2b. The effect
            // then shows while more than b remains and hides for the last b seconds. At the next
            // drop below 0, no blink is queued, so the trigger turns off.
            animationTime -= Time.deltaTime;
            refillEffectGameObject.SetActive(animationTime > blinkInterval);
            if (animationTime < 0) 
            {
                animationRefillTrigger = !(nextAnimationTime == 0);
                animationTime = nextAnimationTime;
                nextAnimationTime = 0;
            }
        }

        public void SetHealth(float health)
        {
            healthBarImage.fillAmount = health;
            if (prevHealthValue < health) 
            {
                animationRefillTrigger = true;
                // Health rising again mid-blink queues one more full blink after the current
                // cycle.
                nextAnimationTime = blinkInterval * 2f;
            }
            prevHealthValue = health;
        }
    }
}
