/*
 * Counts a transform's children or earlier siblings by each one's own activeSelf flag, so inactive
 * objects are skipped and a parent's inactivity does not matter.
 */
using UnityEngine;

namespace LORRETEC
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The index among the siblings that are active, counting only those before this one.
        /// </summary>
        public static int GetSiblingIndexActive(this Transform transform)
        {
            Transform parent = transform.parent;
            // A root transform has no parent to count within and gets 0.
            if (parent == null)
            {
                return 0;
            }

            int index = 0;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform sibling = parent.GetChild(i);
                if (sibling == transform)
                {
                    break;
                }

                // Only siblings before this one count; e.g. active, inactive, then this one gives
                // 1, whether or not this one is active.
                if (sibling.gameObject.activeSelf)
                {
                    index++;
                }
            }

            return index;
        }

        public static int GetChildCountActive(this Transform transform)
        {
            int count = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
