/*
 * Collects every animation state of the sibling Animation component on Awake and plays them in
 * turn as shot animations, wrapping to the first after the last. SetupShotAnimations sets each
 * speed to clip length times shot frequency, so each clip fills one shot period: a 0.5 s clip at 4
 * shots per second plays at speed 2.
 */
using UnityEngine;

namespace LORRETEC.Game {
    [RequireComponent(typeof(Animation))]
    public class WeaponAnimationManager : MonoBehaviour {
        private Animation animationComponent;

        [HideInInspector]
        public AnimationState[] animationStates;
        private int currentShotAnimation;

        private void Awake() {
            this.animationComponent = this.GetComponent<Animation>();
            this.Initialize();
        }

        public bool HasShotAnimation() {
            return animationStates.Length > 0;
        }

        public void SetupShotAnimations(float shotsFrequency) {
            for (int i = 0; i < animationStates.Length; i++) {
                animationStates[i].speed = animationStates[i].length / (1.0f / shotsFrequency);
            }
        }

        public void PlayNextShotAnimation() {
            // StopAll halts any clip still playing. With no states this index is out of range, a
            // case HasShotAnimation reports.
            animationComponent.Play(animationStates[currentShotAnimation].clip.name, PlayMode.StopAll);
            currentShotAnimation++;

            if (currentShotAnimation >= animationStates.Length) {
                currentShotAnimation = 0;
            }
        }

        private void Initialize() {
            animationStates = new AnimationState[this.animationComponent.GetClipCount()];
            var i = 0;
            foreach (AnimationState state in this.animationComponent) {
                animationStates[i] = state;
                i++;
            }
            currentShotAnimation = 0;
        }
    }
}
