// Stand-in for Unity's UnityEngine.UI.ScrollRect (not the real engine): the normalized positions move the content
// across the viewport (the ScrollRect's own rect when no viewport is set), and a change of the content's position
// raises onValueChanged in LateUpdate. There is no dragging and no inertia: a host or a test moves the content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector3 previousContentPosition;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        /// <summary>
        /// The movement type is only stored here: content is never pulled back elastically or
        /// clamped to the view, unlike Unity, which applies it whenever the content moves.
        /// </summary>
        public MovementType movementType { get; set; } = MovementType.Elastic;

        /// <summary>
        /// Nothing in this stub reads velocity, so setting it moves no content, whereas Unity's
        /// ScrollRect moves the content by it each frame as inertia.
        /// </summary>
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        public void StopMovement() => velocity = Vector2.zero;

        private RectTransform View => m_Viewport != null ? m_Viewport : transform as RectTransform;

        /// <summary>The content's lower-left and upper-right corners in the viewport's space.</summary>
        private void ContentCorners(out Vector3 min, out Vector3 max)
        {
            Rect r = m_Content.rect;
            min = View.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0)));
            max = View.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0)));
        }

        /// <summary>0 shows the content's left (bottom) end, 1 its right (top) end; content no larger than the view is 0 or 1.</summary>
        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null || View == null) return 0;
            ContentCorners(out Vector3 min, out Vector3 max);
            Rect view = View.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float hidden = (max[axis] - min[axis]) - viewSize;
            if (hidden <= 0 || Mathf.Approximately(hidden, 0))
                return viewMin > min[axis] ? 1 : 0;
            return (viewMin - min[axis]) / hidden;
        }

        /// <summary>
        /// Unlike Unity, moving the content here leaves velocity as it was, while Unity zeroes that
        /// axis's velocity when it moves the content.
        /// </summary>
        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null || View == null) return;
            ContentCorners(out Vector3 min, out Vector3 max);
            Rect view = View.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            float hidden = (max[axis] - min[axis]) - viewSize;
            if (hidden <= 0) return;
            float wantedMin = viewMin - value * hidden;
            Vector3 position = m_Content.localPosition;
            position[axis] += wantedMin - min[axis];
            m_Content.localPosition = position;
        }

        private void OnEnable()
        {
            if (m_Content != null) previousContentPosition = m_Content.localPosition;
        }

        private void LateUpdate()
        {
            if (m_Content == null) return;
            Vector3 position = m_Content.localPosition;
            if (position == previousContentPosition) return;
            previousContentPosition = position;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
