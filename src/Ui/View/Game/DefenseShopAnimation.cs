/*
 * Slides the defence shop panel in and out and scrolls its list, all driven by one iTween value on
 * this object. Show and Hide split a single 0 to 1 tween into two phases: the list scrolls to its
 * top, then the panel's top offset moves by its full height. Each phase gets time in proportion to
 * its distance. While this runs, vertical scrolling is off, InProgress is true and ScrollToItem is
 * ignored. The completion handler re-enables scrolling and calls the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.View.Game {

    [RequireComponent(typeof(DefenseShopView))]
    public class DefenseShopAnimation : MonoBehaviour {

        private const float PIXELS_PER_SECOND_ANIMATION_SPEED = 4000f;
        private const float SCROLL_TO_ITEM_SPEED = 1f;

        private DefenseShopView defenseShopView;
        private System.Action animationCallback;

        private float scrollToTopNormalizedTime;
        private float scrollValuePerNormalizedTime;

        private float scrollInitialPosition;
        private float shopRealHeight;

        private bool inProgress;

        public bool InProgress {
            get { return inProgress; }
        }

        public void Awake() {
            defenseShopView = GetComponent<DefenseShopView>();
        }

        /// <summary>
        /// Sets the shown end state directly: the list at its top, the top offset at 0 and
        /// scrolling enabled.
        /// </summary>
        public void ShowWithoutAnimation() {
            defenseShopView.scrollRect.verticalNormalizedPosition = 1f;
            defenseShopView.shopRectTransform.offsetMax = new Vector2(defenseShopView.shopRectTransform.offsetMax.x, 0f);
            defenseShopView.scrollRect.vertical = true;
        }

        public void Show(System.Action callback) {
            InitializeAnimation(callback);
            StartAnimation(true);
        }

        public void Hide(System.Action callback) {
            InitializeAnimation(callback);
            StartAnimation(false);
        }

        public void ScrollToItem(Transform item) {
            float targetPosition = GetNormalizePositionForItem(item);
            StartScrollToAnimation(targetPosition);
        }

        private void InitializeAnimation(System.Action callback) {
            animationCallback = callback;

            // Locking scrolling and stopping inertia keeps user input and leftover velocity from
            // fighting the tweened scroll position.
            defenseShopView.scrollRect.vertical = false;
            defenseShopView.scrollRect.StopMovement();

            inProgress = true;
        }

        private void StartAnimation(bool show) {
            float from = show ? 1 : 0;
            float to = show ? 0 : 1;

            if (show) {
                // Show starts from the top, so the scroll phase has zero length and the whole
                // tween slides the panel from its lowered offset up to 0.
                defenseShopView.scrollRect.verticalNormalizedPosition = 1f;
            }

            // Subtracting offsetMax.y undoes the current top offset, so this is the full height
            // whether the panel is in or out. A height of 1200 lowered by 300 reports 900, and 900
            // - (-300) = 1200.
            shopRealHeight = defenseShopView.shopRectTransform.rect.height - defenseShopView.shopRectTransform.offsetMax.y;

            // Pixels still to scroll to the top. With content 3000, height 1200 and position 0.4,
            // this is 1800 * 0.6 = 1080, so the total is 2280, the split is about 0.47 and the
            // tween lasts 0.57 s.
            float scrollToTopDiffPositionY = (defenseShopView.contentRectTransform.rect.height - shopRealHeight) * (1f - defenseShopView.scrollRect.verticalNormalizedPosition);
            float shopPositionDiffPositionY = shopRealHeight;

            float scrollToTopTotalPositionY = scrollToTopDiffPositionY + shopPositionDiffPositionY;
            scrollToTopNormalizedTime = scrollToTopDiffPositionY / scrollToTopTotalPositionY;
            scrollValuePerNormalizedTime = 1f - defenseShopView.scrollRect.verticalNormalizedPosition;
            scrollInitialPosition = defenseShopView.scrollRect.verticalNormalizedPosition;

            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", scrollToTopTotalPositionY / PIXELS_PER_SECOND_ANIMATION_SPEED, "ignoretimescale", true,
                "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "AnimateShop", "oncomplete", "OnAnimateShopComplited"));
        }

        /// <summary>
        /// Values below the split drive the scroll and the rest drive the slide, each rescaled to 0
        /// to 1. With a split of 0.47, value 0.235 scrolls halfway and 0.735 slides halfway.
        /// </summary>
        private void AnimateShop(float value) {
            if (value < scrollToTopNormalizedTime) {
                AnimateScroll(1f / scrollToTopNormalizedTime * value);
            } else {
                AnimatePosition(1f / (1f - scrollToTopNormalizedTime) * (value - scrollToTopNormalizedTime));
            }
        }

        private void AnimateScroll(float animationNormalizedValue) {
            UpdateShopScroll(scrollInitialPosition + animationNormalizedValue * scrollValuePerNormalizedTime);
        }

        private void AnimatePosition(float animationNormalizedValue) {
            // A negative top offset lowers the panel's top edge. At 1 the panel is lowered by its
            // full height.
            UpdateShopPosition(-1f * shopRealHeight * animationNormalizedValue);
        }

        private void UpdateShopPosition(float positionY) {
            defenseShopView.shopRectTransform.offsetMax = new Vector2(defenseShopView.shopRectTransform.offsetMax.x, positionY);
        }

        private void UpdateShopScroll(float value) {
            defenseShopView.scrollRect.verticalNormalizedPosition = value;
        }

        private void OnAnimateShopComplited() {
            defenseShopView.scrollRect.vertical = true;

            inProgress = false;

            if (animationCallback != null) {
                animationCallback();
            }
        }

        private void StartScrollToAnimation(float targetPosition) {
            // Both tweens run on this object, and iTween.Stop would cancel a running slide, so a
            // scroll request during a slide is dropped.
            if (inProgress) {
                return;
            }

            float from = defenseShopView.scrollRect.verticalNormalizedPosition;
            float to = targetPosition;

            iTween.Stop(gameObject);
            // The time is the normalized distance times SCROLL_TO_ITEM_SPEED, so crossing the
            // whole list takes 1 s. No oncomplete is set, so scrolling stays as it was.
            iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", Mathf.Abs(from - to) * SCROLL_TO_ITEM_SPEED, "ignoretimescale", true,
                "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "UpdateShopScroll"));
        }

        /// <summary>
        /// Maps the item's sibling index to a vertical normalized position, inverted because 1 is
        /// the top, and moved one step further. With 11 children itemsCount is 10, so index 3 gives
        /// 1 - 0.3 - 0.1 = 0.6, and the last two indices clamp to 0.
        /// </summary>
        private float GetNormalizePositionForItem(Transform item) {
            int itemsCount = defenseShopView.scrollRect.content.transform.GetChildCountActive() - 1;
            float normalize = (float)item.GetSiblingIndexActive() / itemsCount;
            normalize = Mathf.Clamp01(1f - normalize - 1f / itemsCount);

            return normalize;
        }

    }

}
