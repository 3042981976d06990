/*
 * Animates a horizontal list of zombie views when one is opened: the list scrolls so the chosen
 * item sits at a fixed position, and the other items shrink. Closing reverses both.
 * StartOpenInfoAnimation stores the views, index and start position that StartCloseInfoAnimation
 * later reuses, so a close must follow an open. A single iTween value from 0 to 1, or back, drives
 * both the scroll and the scaling, and the callback gets the index at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game {
    [RequireComponent(typeof(ScrollRect))]
    public class CampaignLevelInfoScrollAnimation : MonoBehaviour {

        private const float FIRST_ZOMBIE_SELECTED_POSITION = 1450f;
        private const float PIXELS_PER_SECOND_ANIMATION_SPEED = 3000f;
        private const float MAX_SCALEDOWN_VALUE_PERCENT = 0.25f;

        private ScrollRect scrollRect;
        private HorizontalLayoutGroup layout;

        private List<ZombieInfoView> views;
        private int index;
        private System.Action<int> callback;

        private float initialScrollPositionX;
        private float selectedItemScrollPositionX;
        private float diffPositionX;

        private bool open;

        private float initialImageScale = 1f;

        private void Awake() {
            scrollRect = GetComponent<ScrollRect>();
            layout = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
        }

        public void StartOpenInfoAnimation(List<ZombieInfoView> views, int index, System.Action<int> callback) {
            this.views = views;
            this.index = index;
            this.callback = callback;

            // The chosen item's current scale is taken as the full size for every other item, both
            // when shrinking and when restoring.
            initialImageScale = views[index].zombieImage.transform.localScale.x;

            // Clamping and disabling horizontal dragging keeps the user from pulling the list off
            // the selected item. The close end restores Elastic movement and dragging.
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
            scrollRect.horizontal = false;

            initialScrollPositionX = scrollRect.content.anchoredPosition.x;
            // Assumes all items share the chosen item's width. With left padding 50, width 400 and
            // spacing 20, index 2 gives 1450 - 50 - 2 * 420 = 560.
            selectedItemScrollPositionX = FIRST_ZOMBIE_SELECTED_POSITION - layout.padding.left - index * (views[index].GetWidth() + layout.spacing);

            open = true;

            StartAnimation();
        }

        public void StartCloseInfoAnimation(System.Action<int> callback) {
            this.callback = callback;

            open = false;

            StartAnimation();
        }

        private void SetScrollPosition(float newPosition) {
            scrollRect.content.anchoredPosition = new Vector2(newPosition, scrollRect.content.anchoredPosition.y);
        }

        private void SetItemsScale(float newScale) {
            for (int i = 0; i < views.Count; i++) {
                if (i != index) {
                    views[i].zombieImage.transform.localScale = new Vector3(newScale, newScale, newScale);
                }
            }
        }

        private void StartAnimation() {
            float from = open ? 0 : 1;
            float to = open ? 1 : 0;

            // A close reuses the positions stored by the last open, so it scrolls back to where
            // the list started.
            diffPositionX = initialScrollPositionX - selectedItemScrollPositionX;

            iTween.Stop(gameObject);
            // Duration grows with distance: a 1500-pixel move takes 0.5 s at 3000 pixels per
            // second. iTween calls the onupdate and oncomplete methods by name, so renaming them
            // breaks the animation.
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", Mathf.Abs(diffPositionX) / PIXELS_PER_SECOND_ANIMATION_SPEED, "ignoretimescale", true,
                "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "AnimateScroll", "oncomplete", "OnAnimateScrollComplited"));
        }

        private void AnimateScroll(float value) {
            SetScrollPosition(initialScrollPositionX - diffPositionX * value);
            // At value 1 the other items are at 75% of the initial scale. For example, 1.2 becomes
            // 1.2 - 1.2 * 0.25 = 0.9.
            SetItemsScale(initialImageScale - value * initialImageScale * MAX_SCALEDOWN_VALUE_PERCENT);
        }

        /// <summary>
        /// Snapping to the exact end values makes the final state independent of the last tweened
        /// frame. Dragging is turned back on only after a close.
        /// </summary>
        private void OnAnimateScrollComplited() {
            if (open) {
                SetScrollPosition(selectedItemScrollPositionX);
                SetItemsScale(initialImageScale - initialImageScale * MAX_SCALEDOWN_VALUE_PERCENT);
            } else {
                SetItemsScale(initialImageScale);
                SetScrollPosition(initialScrollPositionX);
                scrollRect.movementType = ScrollRect.MovementType.Elastic;
                scrollRect.horizontal = true;
            }

            callback(index);
        }

    }

}
