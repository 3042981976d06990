/*
 * Marks a tower spot, caching its transform and a free flag that placement code reads.
 */
using UnityEngine;

namespace LORRETEC.Game {
    public class TowerPlace : MonoBehaviour {
        public const float SQARE_SIDE_SIZE = 0.3420438f;

        [HideInInspector]
        public Transform cachedTransform;

        public bool free = true;

        void Awake() {
            cachedTransform = transform;
        }
    }
}
