/*
 * Scrolls a horizontal language list so the selected LanguageButton is in view. It finds the first
 * child button reporting Selected and turns its sibling position into a normalized 0 to 1 scroll
 * value. The value is cached and then applied. Start caches the ScrollRect, so ScrollToSelected
 * must not be called before Start has run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Menu
{
    [RequireComponent(typeof(ScrollRect))]
    public class LanguageScrollableList : MonoBehaviour
    {
        private ScrollRect scrollRect;
        private RectTransform scrollTransform;

        private float cachedNormalizedPosition;

        private void Start()
        {
            scrollRect = GetComponent<ScrollRect>();
            scrollTransform = GetComponent<RectTransform>();
        }

        public void ScrollToSelected()
        {
            var items = scrollRect.content.GetComponentsInChildren<LanguageButton>();
            // With no selected button the scroll position and cached value are left unchanged.
            var item = items.FirstOrDefault(i => i.Selected);

            if(item != null)
            {
                cachedNormalizedPosition = GetNormalizePositionForItem(item.GetComponent<RectTransform>());
                UpdateCurrentScroll();
            }
        }
        
        public float GetNormalizePositionForItem(RectTransform item)
        {
            // Index over the last index: item at index 2 in 5 children gives 2 / 4 = 0.5, halfway
            // across; the result is clamped to 0..1.
            var value = item.transform.GetSiblingIndexActive() / (scrollRect.content.transform.GetChildCountActive() - 1f);
            
            value = Mathf.Clamp01(value);

            return value;
        }

        /// <summary>
        /// Reapplies the cached position, which lets callers restore it later without searching the
        /// buttons again.
        /// </summary>
        public void UpdateCurrentScroll()
        {
            scrollRect.horizontalNormalizedPosition = cachedNormalizedPosition;
        }
    }
}
