/*
 * Moves a unit along a UnitsPath by moveSpeed × moveSpeedMultiplier × deltaTime each frame. The
 * path is walked waypoint by waypoint, and GetSubPath expands each waypoint into a list of points.
 * Move spends the frame's distance across as many points as it reaches, so one fast frame can
 * round several of them. The logical position, positionByPath, is kept apart from the drawn
 * transform, which adds a rotated side offset and a height. After the last waypoint, movement
 * stops and the callback given to StartMovement runs once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Game {
	public class PathFollower : MonoBehaviour {
        public float rotateSpeed = 5f;
        public float moveSpeed = 5f;
        public float moveSpeedMultiplier = 1f;

        public float height;
        public Boolean canMove;

        private UnitsPath path;
        private Action pathComplitedCallback;

        private Vector3 moveOffset = Vector3.zero;

        private Transform pathTransform;
        private Vector3 positionByPath = Vector3.zero;

        /// <summary>
        /// Starts at 1 because StartMovement puts the unit at GetStart(), and walking begins with
        /// the sub-path of waypoint 1.
        /// </summary>
        private int waypointId = 1;
        private List<Vector3> subPath = new List<Vector3>();
        private int subPathId;

        void Awake() {
            pathTransform = transform;
        }

        void Update() {
            if (!canMove) {
                return;
            }

            float moveDistance = moveSpeed * moveSpeedMultiplier * Time.deltaTime;
            Move(moveDistance);
        }

		public void StartMovement(UnitsPath path, Action pathComplitedCallback) {
            this.path = path;
            this.pathComplitedCallback = pathComplitedCallback;

            pathTransform.position = this.path.GetStart().position;
            positionByPath = this.path.GetStart().position;
            waypointId = 1;
            subPath = this.path.GetSubPath(waypointId);
            subPathId = 0;

            // Clears any offset left from a previous run; SetOffset can be called afterwards to
            // set a new one.
            moveOffset = Vector3.zero;
            canMove = true;
		}

        public void SetOffset(Vector3 offset) {
            moveOffset = offset;
        }

        private void Move(float moveDistance) {
            // The small threshold stops the loop on float leftovers. For example, with 5 × 1 ×
            // 0.02 = 0.1 to spend and the next point 0.04 away, step 0.04 is taken, the index
            // advances, and the remaining 0.06 goes toward the following point in the same frame.
            while (moveDistance > 0.001f) {
                Vector3 pointPosition = subPath[subPathId];
                float distance = Vector3.Distance(pointPosition, positionByPath);
                float step = 0f;

                if (distance < moveDistance)
                {
                    step = distance;
                    // The index advances here, but pointPosition still holds the point just
                    // reached, so this pass still moves onto that point.
                    if (++subPathId >= subPath.Count) {
                        // The walk ends once waypointId reaches GetPointCount(); the final short
                        // step is not applied before MoveEnd.
                        if (++waypointId >= path.GetPointCount()) {
                            MoveEnd();
                            return;
                        }

                        subPath = path.GetSubPath(waypointId);
                        subPathId = 0;
                    }
                }
                else
                {
                    step = moveDistance;
                }

                moveDistance -= step;

                Vector3 dir = (pointPosition - positionByPath).normalized;
                // If the unit already sits on the point, the direction is zero, so position and
                // rotation are left alone; the step is still subtracted above.
                if (dir.magnitude > 0.01f)
                {
                    Quaternion rotation = Quaternion.LookRotation(dir);
                    // This copies the raw x and z quaternion components from the current rotation,
                    // not Euler angles.
                    if (path.lockVerticalRotation) {
                        rotation.x = pathTransform.rotation.x;
                        rotation.z = pathTransform.rotation.z;
                    }

                    // The turn is eased by rotateSpeed × deltaTime on every pass of the loop, so a
                    // frame that crosses several points turns several times.
                    pathTransform.rotation = Quaternion.Slerp(pathTransform.rotation, rotation, rotateSpeed * Time.deltaTime);
                    positionByPath +=  dir * step;
                    // The offset is rotated with the unit, so an offset of (1,0,0) stays on the
                    // unit's local right side; height is added in world Y.
                    pathTransform.position = positionByPath + pathTransform.rotation * moveOffset + new Vector3(0f, height, 0f);
                }
            }
        }

        private void MoveEnd() {
            canMove = false;
            if (pathComplitedCallback != null) {
                pathComplitedCallback();
            }
        }
	}
}
