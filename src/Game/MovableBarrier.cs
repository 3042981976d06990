/*
 * A placeable barrier that, while being moved, turns its rotating part to match the rotation of
 * the nearest game path within range.
 */
using UnityEngine;

namespace LORRETEC.Game
{
    public class MovableBarrier : MovableShopItem
    {
        // Minimum analizing path distance from barrier
        private const float MIN_PATH_ROTATION_DISTANCE = 50f;

        // Rotate face to path when placing
        public Transform rotatingPart;

        // Game paths
        private UnitsPath[] paths;

        protected override void Awake()
        {
            // base.Awake caches the transform that Moved reads and starts placing on the defense
            // item, so it must not be skipped.
            base.Awake();

            // Define paths in level
            paths = FindObjectsOfType<UnitsPath>();
        }

        /// <summary>
        /// Scans only the paths gathered once in Awake, so a path created afterwards is not
        /// considered.
        /// </summary>
        public override void Moved()
        {
            // Only paths closer than 50 units count; if none is that close, the rotation stays as
            // it was.
            var minDistance = MIN_PATH_ROTATION_DISTANCE;

            for (int i = 0; i < paths.Length; i++)
            {
                var closestPointPath = paths[i].GetClosestPointOnThePath(cachedTransform.position);
                // Keeps the closest so far: with path distances 80, 30 and 45, the second path's
                // rotation wins.
                if (closestPointPath.distance < minDistance)
                {
                    minDistance = closestPointPath.distance;
                    this.rotatingPart.rotation = closestPointPath.rotation;
                }
            }
        }
    }
}
