/*
 * Keeps an ordered list of child transforms as path control points and turns them into positions,
 * either straight between points or as sampled Catmull-Rom curves. GetSubPath yields the positions
 * of one span ending at a given point, and OnDrawGizmos chains those spans from the first point
 * into the drawn path. The reversed flag makes the last list entry the start for GetSubPath,
 * GetStart and GetEnd. Point edits end with RenamePoints, so child names and sibling order follow
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Game {
    [System.Serializable]
    public class UnitsPath : MonoBehaviour {
        public SplineMode splineMode = SplineMode.Line;
        public bool lockVerticalRotation = false;
        public List<Transform> Points = new List<Transform>();
        public int sample = 20;
        public float width = 0.5f;
        public float height = 0.2f;
        public bool showGizmo = true;
        public Color gizmoColor = Color.yellow;

        public int loopPoint = 0;
        [HideInInspector]
        public bool reversed = false;

        public enum SplineMode {
            Line,
            CatmulRom,
        }

        /// <summary>
        /// Draws only when there are at least four points. The line starts at the first point, and
        /// each span appends its positions up to and including point i.
        /// </summary>
        void OnDrawGizmos() {
            Gizmos.color = gizmoColor;

            if (!showGizmo)
                return;

            if (Points.Count < 4)
                return;

            foreach (Transform point in Points) {
                Gizmos.DrawSphere(point.position, 0.1f);
            }

            List<Vector3> lastPoints = new List<Vector3> {
                Points[0].position
            };

            for (int i = 1; i < Points.Count; i++) {
                List<Vector3> points = GetSubPath(i);

                lastPoints.AddRange(points);
            }

            for (int i = 1; i < lastPoints.Count; i++) {
                Gizmos.DrawLine(lastPoints[i - 1], lastPoints[i]);
            }
        }

        /// <summary>
        /// Does nothing in play mode. The new point is inserted before it is placed, so the
        /// neighbor indices below already count it. End points are pushed a tenth of the
        /// neighboring span outward, and interior points go to the midpoint of their neighbors.
        /// </summary>
        public void InsertPoint(int point) {
            if (Application.isPlaying)
                return;

            var newPoint = new GameObject();
            newPoint.AddComponent<UnitsPathPoint>();
            newPoint.transform.parent = this.gameObject.transform;
            Points.Insert(point, newPoint.transform);
            Vector3 pos;

            // Here Points[1] and Points[2] are the former first and second points. With them at
            // (0,0,0) and (1,0,0), the new point lands at (-0.1,0,0); with two or fewer entries
            // the path's own position is used.
            if (point == 0) {
                if (Points.Count > 2) {
                    pos = Points[1].position + (Points[1].position - Points[2].position) * 0.1f;
                } else {
                    pos = this.transform.position;
                }
            } else if (point == Points.Count - 1) {
                pos = Points.Count > 2 ? Points[point - 1].position + (Points[point - 1].position - Points[point - 2].position) * 0.1f : this.transform.position;
            } else {
                pos = (Points[point - 1].position + Points[point + 1].position) * 0.5f;
            }
            newPoint.transform.position = pos;

            RenamePoints();
            newPoint.GetComponent<UnitsPathPoint>().Init();
        }

        /// <summary>
        /// Returns 1 after deleting and 0 when it refuses, which happens in play mode or with four
        /// or fewer points, so the path keeps at least four.
        /// </summary>
        public int RemovePoint(int point) {
            if (Application.isPlaying)
                return 0;

            if (Points.Count <= 4)
                return 0;

            // Destroy is not allowed in edit mode, so the object is destroyed at once and its list
            // entry removed right after.
            DestroyImmediate(Points[point].gameObject);
            Points.RemoveAt(point);
            RenamePoints();

            return 1;
        }

        /// <summary>
        /// Fills an empty path with four points at local x -1, 0, 1 and 2, initializing each one.
        /// On a non-empty path it only renames.
        /// </summary>
        public void AddPoint() {
            if (Points.Count == 0) {
                for (int i = 0; i < 4; i++) {
                    GameObject newPoint = new GameObject();

                    UnitsPathPoint addedComponent = newPoint.AddComponent<UnitsPathPoint>();
                    newPoint.transform.parent = this.gameObject.transform;
                    newPoint.transform.localPosition = new Vector3(-1 + i * (1.0f), 0, 0);
                    Points.Add(newPoint.transform);
                    addedComponent.Init();
                }
            }
            RenamePoints();
        }

        void RemovePoint() {
            if (Points.Count <= 4)
                return;

            RemovePoint(Points.Count - 1);
        }


        /// <summary>
        /// Walking backward and moving each point to the first sibling slot leaves the children in
        /// list order ahead of any other children. Names are 1-based and zero-padded, such as
        /// Point0001.
        /// </summary>
        void RenamePoints() {
            for (int i = Points.Count - 1; i >= 0; i--) {
                Points[i].gameObject.name = "Point" + (i + 1).ToString("0000");
                Points[i].SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Returns the positions after the previous control point up to point id. That is just the
        /// point in Line mode, or sample - 1 curve samples plus the point in CatmulRom mode. With
        /// five points and reversed set, id 1 maps to list index 3.
        /// </summary>
        public List<Vector3> GetSubPath(int id) {
            int subId = this.reversed ? Points.Count - id - 1 : id;

            List<Vector3> points = new List<Vector3>(1);

            if (this.splineMode == SplineMode.Line) {
                points.Add(Points[subId].position);
            } else if (this.splineMode == SplineMode.CatmulRom) {
                // Neighbors are taken in walking direction and clamped, so the end spans reuse an
                // end point. Reversed, with five points and subId 3, this gives p0 4, p1 4 and p3
                // 2.
                int p0 = Mathf.Clamp(this.reversed ? subId + 2 : subId - 2, 0, Points.Count - 1);
                int p1 = Mathf.Clamp(this.reversed ? subId + 1 : subId - 1, 0, Points.Count - 1);
                int p2 = Mathf.Clamp(subId, 0, Points.Count - 1);
                int p3 = Mathf.Clamp(this.reversed ? subId - 1 : subId + 1, 0, Points.Count - 1);

                // t = 0 and t = 1 are skipped because they fall on p1, already emitted by the
                // previous span, and p2, which is added after the loop.
                for (int j = 1; j < sample; j++) {
                    points.Add(PointOnCurve(Points[p0].position, Points[p1].position, Points[p2].position, Points[p3].position, (1.0f / sample) * j));
                }
                points.Add(Points[subId].position);
            }
            return points;
        }

        public class ClosestPointAndRotation {

            public Vector3 point;
            public Quaternion rotation;
            public float distance;
        }

        public int GetPointCount() {
            return this.Points.Count;
        }

        public Transform GetStart() {
            return this.reversed ? this.Points[this.Points.Count - 1] : this.Points[0];
        }

        public Transform GetEnd() {
            return this.reversed ? this.Points[0] : this.Points[this.Points.Count - 1];
        }

        public int GetLoopPoint() {
            return this.loopPoint;
        }

        /// <summary>
        /// Checks the straight segments between consecutive list points, starting from the distance
        /// to the first point. A strict comparison keeps the earlier segment on ties. Needs at
        /// least one point.
        /// </summary>
        public UnitsPath.ClosestPointAndRotation GetClosestPointOnThePath(Vector3 target) {

            ClosestPointAndRotation closestPointAndRotation = new ClosestPointAndRotation() {
                point = Points[0].position,
                rotation = Quaternion.identity,
                distance = Vector3.Distance(target, Points[0].position)
            };

            int idx = -1;

            for (int i = 0; i < Points.Count - 1; i++) {
                Vector3 closestPointOnLine = FindClosestPointOnLineSegment(Points[i].position, Points[i + 1].position, target);
                float distanceToLine = Vector3.Distance(target, closestPointOnLine);

                if (distanceToLine < closestPointAndRotation.distance) {
                    closestPointAndRotation.point = closestPointOnLine;
                    closestPointAndRotation.distance = distanceToLine;
                    idx = i;
                }
            }

            // Rotation stays identity when no segment is closer than the first point. Otherwise it
            // faces from the found point toward its segment's start.
            if (idx != -1) {
                closestPointAndRotation.rotation = Quaternion.LookRotation(Points[idx].position - closestPointAndRotation.point, Vector3.up);
            }
            return closestPointAndRotation;
        }

        /// <summary>
        /// Projects onto the line, then clamps to the segment. A (0,0,0), B (2,0,0) and point
        /// (3,1,0) give t = 6/4 = 1.5, clamped to 1, which returns B.
        /// </summary>
        static Vector3 FindClosestPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            Vector3 AB = lineEnd - lineStart;
            Vector3 AP = point - lineStart;
            float t = Vector3.Dot(AB, AP) / AB.sqrMagnitude;
            t = Mathf.Clamp01(t);
            return Vector3.Lerp(lineStart, lineEnd, t);
        }

        /// <summary>
        /// Uniform Catmull-Rom blend between p1 and p2. The weights are 0,1,0,0 at t = 0 and
        /// 0,0,1,0 at t = 1; at t = 0.5 they are -0.0625, 0.5625, 0.5625, -0.0625, summing to 1.
        /// </summary>
        Vector3 PointOnCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
            Vector3 p;
            p = new Vector3();
            float a0 = ((-t + 2) * t - 1) * t * 0.5f;
            float a1 = ((3 * t - 5) * t * t + 2) * 0.5f;
            float a2 = ((-3 * t + 4) * t + 1) * t * 0.5f;
            float a3 = ((t - 1) * t * t) * 0.5f;
            p.x = p0.x * a0 + p1.x * a1 + p2.x * a2 + p3.x * a3;
            p.y = p0.y * a0 + p1.y * a1 + p2.y * a2 + p3.y * a3;
            p.z = p0.z * a0 + p1.z * a1 + p2.z * a2 + p3.z * a3;
            return p;
        }
    }
}
