/*
 * Lets the player drag a tower across the ground and snaps it onto a square of four free tower
 * places when one lies near the pointer. A TouchScript translation gesture, or direct calls, drive
 * TransformStartedEvent, then repeated TransformedEvent, then TransformCompletedEvent. The start
 * call must come first because it collects the free places that every placement test reads. Each
 * move raycasts the screen point, shifts the hit by a fixed offset, collects nearby free places,
 * and tests first the four nearest, then squares built around the nearest one. A successful test
 * leaves its four places in the static squarePlaces array, which completion and rotation averaging
 * read.
 */
using System;
using System.Linq;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using LORRETEC.Game.Camera;

namespace LORRETEC.Game {
    public class TowerMover : ShopItemInstaller  
    {
        /// <summary>
        /// Tolerance for comparing squared distances in the centre test; also added to the diagonal
        /// threshold in TryToCompleteSquare.
        /// </summary>
        public const float DISTANCE_APPROXIMATION = 0.001f;
        private const float SQUARE_ROOT_FROM_TWO_APPROXIMATION = 1.5f;
        /// <summary>
        /// Compared with squared distances, so a place is a snapping candidate only when it lies
        /// less than 0.5 units from the offset pointer position.
        /// </summary>
        private const float SQUARE_SNAPPING_DISTANCE = 0.25f;
        /// <summary>
        /// Caps how many candidate places one test collects; the scan stops once this many are
        /// found.
        /// </summary>
        private const int NEAREST_PLACES_COUNT = 16;
        private const int SQUARE_POINTS_COUNT = 4;
        private const int TEMP_INDEXES_COUNT = 4;
        /// <summary>
        /// Marks an unused slot in tempSquareIndexes.
        /// </summary>
        private const int TEMP_INDEX_EMPTY = -1;

        /// <summary>
        /// Static scratch buffers shared by every TowerMover instance; squarePlaces also carries
        /// the last successfully tested square from TransformedEvent to TransformCompletedEvent and
        /// GetSqareRotation.
        /// </summary>
        private static TowerPlace[] squarePlaces = new TowerPlace[SQUARE_POINTS_COUNT];
        /// <summary>
        /// nearestPlaces and nearestPlacesDistances are parallel arrays, filled from index 0 and
        /// sorted together.
        /// </summary>
        private static TowerPlace[] nearestPlaces = new TowerPlace[NEAREST_PLACES_COUNT];
        private static float[] nearestPlacesDistances = new float[NEAREST_PLACES_COUNT];
        private static float[] squarePlacesDistances = new float[SQUARE_POINTS_COUNT];
        /// <summary>
        /// Slots 0-1 and slots 2-3 each hold the two extra corners of one candidate square, as
        /// indexes into nearestPlaces.
        /// </summary>
        private static int[] tempSquareIndexes = new int[TEMP_INDEXES_COUNT];

        /// <summary>
        /// Snapshot of the places whose free flag was set when the drag started; later changes are
        /// not seen until the next start.
        /// </summary>
        private TowerPlace[] freeTowerPlaces;
        
        /// <summary>
        /// Added to the world hit point, x to X and y to Z, so the tested point lies 0.8 units
        /// along X and 0.2 along Z from the pointer hit.
        /// </summary>
        private readonly Vector2 MOVING_OFFSET = new Vector2(0.8f, 0.2f);

        private LayerMask mask;
        private TransformGesture gesture;
        private MovableTower movableTower;
        private LorretecCameraController cameraController;

        private void OnEnable() {
            // Raycasts only hit the Default layer.
            mask = LayerMask.GetMask("Default");
            cameraController = UnityEngine.Camera.main.GetComponent<LorretecCameraController>();
        }

        private void OnDisable() {
            // Only a gesture added by CreateTransformGesture exists here, and it is unsubscribed
            // before being destroyed.
            if (gesture != null) {
                gesture.Transformed -= TransformedGestureHandler;
                gesture.TransformStarted -= TransformStartedHandler;
                gesture.TransformCompleted -= TransformCompletedHandler;
                Destroy(gesture);
            }
        }

        /// <summary>
        /// Adds a translation-only gesture to this object, projected onto a layer, and wires its
        /// three phases to the placement methods.
        /// </summary>
        public void CreateTransformGesture() {
            gesture = gameObject.AddComponent<TransformGesture>();
            gesture.Projection = TransformGesture.ProjectionType.Layer;
            gesture.Type = TransformGesture.TransformType.Translation;
            gesture.Transformed += TransformedGestureHandler;
            gesture.TransformStarted += TransformStartedHandler;
            gesture.TransformCompleted += TransformCompletedHandler;
        }

        /// <summary>
        /// Picks up a tower that is already placed: marks it as moving, refreshes the free places,
        /// and returns where it would snap from its current position plus the offset, or that
        /// offset position when no square fits. Because movableTower is set first,
        /// TransformStartedEvent creates no new tower.
        /// </summary>
        public Vector3 StartRepositioning(MovableTower movableTower) {
            this.movableTower = movableTower;
            movableTower.Repositioning();
            TransformStartedEvent();
            Vector3 snappedPosition;
            IsTowerCanBePlacedHere(new Vector3(movableTower.cachedTransform.position.x + MOVING_OFFSET.x,
                    movableTower.cachedTransform.position.y, movableTower.cachedTransform.position.z + MOVING_OFFSET.y),
                out snappedPosition);
            return snappedPosition;
        }

        public void TransformedEvent(Vector2 screenPosition) {
            // A null hit leaves the tower where it was.
            var hit = cameraController.RaycastScreenPoint(screenPosition, mask);
            if (hit != null) {
                Vector3 snappedPosition;
                bool isTowerCanBePlacedHere = IsTowerCanBePlacedHere(
                    new Vector3(hit.Value.point.x + MOVING_OFFSET.x, hit.Value.point.y,
                        hit.Value.point.z + MOVING_OFFSET.y), out snappedPosition);
                // On success snappedPosition is the square's centre; otherwise it is the offset
                // hit point, so the tower still follows the pointer.
                movableTower.IsAvailableForPlacing = isTowerCanBePlacedHere;
                movableTower.cachedTransform.position = snappedPosition;

                if (movableTower.IsAvailableForPlacing) {
                    // GetSqareRotation reads squarePlaces, which the successful test has just
                    // filled.
                    movableTower.cachedTransform.rotation = GetSqareRotation();
                }
                else {
                    // When not snapped, the tower is aligned to the ground under it, preferring a
                    // custom rotation on that collider over the collider's own rotation.
                    WorldGroundCustomRotation worldGroundCustomRotation =
                        hit.Value.collider.GetComponent<WorldGroundCustomRotation>();
                    if (worldGroundCustomRotation != null) {
                        movableTower.cachedTransform.rotation = worldGroundCustomRotation.customRotation;
                    }
                    else {
                        movableTower.cachedTransform.rotation = hit.Value.collider.transform.rotation;
                    }
                }
            }
        }

        public void TransformStartedEvent() {
            PlacementStarted();
            if (movableTower == null) {
                // A fresh drag from the shop creates the tower here; a repositioned tower was
                // already set by StartRepositioning.
                movableTower = Instantiate(itemGameObjectPrefab).GetComponent<MovableTower>();
            }

            // Must run before any IsTowerCanBePlacedHere call, which iterates this array.
            freeTowerPlaces = FindObjectsOfType<TowerPlace>().Where(t => t.free).ToArray();
        }

        public void TransformCompletedEvent() {
            if (movableTower.IsAvailableForPlacing) {
                // Hands over the square left in squarePlaces by the last successful move.
                movableTower.Place(squarePlaces);
                PlacementCompleted(movableTower.gameObject);
            }
            else {
                // A drop where the tower cannot be placed returns a repositioned tower to its
                // previous spot and destroys a new one; both cases abort the placement.
                if (movableTower.HasOldPlace) {
                    movableTower.BackToOldPlace();
                }
                else {
                    Destroy(movableTower.gameObject);
                }
                PlacementAborted();
            }
        }

        #region Event Handlers

        private void TransformedGestureHandler(object sender, EventArgs e) {
            TransformedEvent(gesture.ScreenPosition);
        }

        private void TransformStartedHandler(object sender, EventArgs e) {
            TransformStartedEvent();
        }

        private void TransformCompletedHandler(object sender, EventArgs e) {
            TransformCompletedEvent();
        }

        #endregion

        #region Check Position Helpers

        /// <summary>
        /// Returns true and the square's centre when four free places near newPosition form a
        /// square; otherwise it returns false and newPosition unchanged.
        /// </summary>
        private bool IsTowerCanBePlacedHere(Vector3 newPosition, out Vector3 snappedPosition) {
            // Holds the index of the last stored place, so -1 means none are stored and the count
            // is this value plus one.
            int foundPlacesCount = -1;
            for (int i = 0; i < freeTowerPlaces.Length; i++) {
                float squareDistance = (newPosition - freeTowerPlaces[i].cachedTransform.position).sqrMagnitude;
                if (squareDistance < SQUARE_SNAPPING_DISTANCE) {
                    foundPlacesCount++;
                    nearestPlaces[foundPlacesCount] = freeTowerPlaces[i];
                    nearestPlacesDistances[foundPlacesCount] = squareDistance;
                    // Stops when all 16 slots are filled; further nearby places are ignored.
                    if (foundPlacesCount == NEAREST_PLACES_COUNT - 1) {
                        break;
                    }
                }
            }

            // Is it possible to create a square from nearest places
            if (foundPlacesCount >= SQUARE_POINTS_COUNT - 1) {
                // Sorts only the filled part of both arrays by distance and keeps places aligned
                // with their distances. Example: squared distances 0.2, 0.05, 0.1, 0.15 become
                // 0.05, 0.1, 0.15, 0.2.
                Array.Sort(nearestPlacesDistances, nearestPlaces, 0, foundPlacesCount + 1);
                for (int i = 0; i < squarePlaces.Length; i++) {
                    squarePlaces[i] = nearestPlaces[i];
                }
                Vector3 newSnappedPosition;
                // First attempt: the four closest places.
                if (TestSquere(squarePlaces, out newSnappedPosition)) {
                    snappedPosition = newSnappedPosition;
                    return true;
                }

                // Trying to combine a new square from the two nearest places
                if (foundPlacesCount > SQUARE_POINTS_COUNT) {
                    // Needs at least six candidates, which means the last index is above 4. Pairs
                    // the nearest place with each of the next four and looks for the two missing
                    // corners among all candidates.
                    for (int i = 1; i <= SQUARE_POINTS_COUNT; i++) {
                        int foundTempSquareIndexes = TryToCompleteSquare(nearestPlaces[0], nearestPlaces[i], foundPlacesCount);
                        // More than two indexes means three or four corner candidates; each filled
                        // pair of slots is then tried as the square's other two corners.
                        if (foundTempSquareIndexes > 2) {
                            squarePlaces[0] = nearestPlaces[0];
                            squarePlaces[1] = nearestPlaces[i];
                            if (tempSquareIndexes[0] != TEMP_INDEX_EMPTY && tempSquareIndexes[1] != TEMP_INDEX_EMPTY) {
                                squarePlaces[2] = nearestPlaces[tempSquareIndexes[0]];
                                squarePlaces[3] = nearestPlaces[tempSquareIndexes[1]];
                                if (TestSquere(squarePlaces, out newSnappedPosition)) {
                                    snappedPosition = newSnappedPosition;
                                    return true;
                                }
                            }
                            if (tempSquareIndexes[2] != TEMP_INDEX_EMPTY && tempSquareIndexes[3] != TEMP_INDEX_EMPTY) {
                                squarePlaces[2] = nearestPlaces[tempSquareIndexes[2]];
                                squarePlaces[3] = nearestPlaces[tempSquareIndexes[3]];
                                if (TestSquere(squarePlaces, out newSnappedPosition)) {
                                    snappedPosition = newSnappedPosition;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // No square was found, so the unsnapped position is reported.
            snappedPosition = newPosition;
            return false;
        }
        
        /// <summary>
        /// Refills tempSquareIndexes with up to four places from
        /// nearestPlaces[0..maxNearestPlacesIndex] that pass the distance test against place1 and
        /// place2, and returns how many passed.
        /// </summary>
        private int TryToCompleteSquare(TowerPlace place1, TowerPlace place2, int maxNearestPlacesIndex) {
            for (int i = 0; i < tempSquareIndexes.Length; i++) {
                // Reset so unused slots read as empty in the caller's checks.
                tempSquareIndexes[i] = TEMP_INDEX_EMPTY;
            }
            int foundIndexes = 0;
            for (int i = 0; i <= maxNearestPlacesIndex; i++) {
                // The pair itself is skipped by reference comparison.
                if (nearestPlaces[i] == place1 || nearestPlaces[i] == place2) {
                    continue;
                }

                float distance1 = (place1.cachedTransform.position - nearestPlaces[i].cachedTransform.position)
                    .sqrMagnitude;
                float distance2 = (place2.cachedTransform.position - nearestPlaces[i].cachedTransform.position)
                    .sqrMagnitude;
                // Each candidate is checked against whichever place of the pair is nearer and
                // whichever is farther.
                float distanceMin = Mathf.Min(distance1, distance2);
                float distanceMax = Mathf.Max(distance1, distance2);

                // Squared distances: the nearer point must lie on a side, the farther one within the diagonal
                if (distanceMin < 0.11799395f && distanceMax < Mathf.Pow(0.5130657f, 2f) + DISTANCE_APPROXIMATION) {
                    // Save index
                    PutToTempSqare(foundIndexes, i);
                    // The count grows for every accepted index, and the method returns early at
                    // four.
                    foundIndexes++;
                    if (foundIndexes == TEMP_INDEXES_COUNT) {
                        return foundIndexes;
                    }
                }
            }
            return foundIndexes;
        }
        
        /// <summary>
        /// Sorts candidates into the two slot pairs. The first goes to slot 0. A later candidate
        /// close to that first one (squared distance under the same threshold) fills from slot 0
        /// onward; any other fills from slot 2. Example: candidates A, then B near A, then C far
        /// from A land in slots 0, 1 and 2.
        /// </summary>
        private void PutToTempSqare(int foundIndexes, int newIndex) {
            bool isPoint0FourthPoint = true;
            if (foundIndexes != 0) {
                isPoint0FourthPoint =
                    (nearestPlaces[tempSquareIndexes[0]].cachedTransform.position -
                     nearestPlaces[newIndex].cachedTransform.position).sqrMagnitude < 0.11799395f;
            }
            
            PutToTempSqareAtIndex(isPoint0FourthPoint ? 0 : 2, newIndex);
        }

        /// <summary>
        /// Writes value into the first empty slot at or after startIndex; if no slot is empty, the
        /// value is dropped.
        /// </summary>
        private void PutToTempSqareAtIndex(int startIndex, int value) {
            for (int i = startIndex; i < tempSquareIndexes.Length; i++) {
                if (tempSquareIndexes[i] == TEMP_INDEX_EMPTY) {
                    tempSquareIndexes[i] = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Treats the place farthest from corner 0 as the opposite corner and requires it to be the
        /// only place beyond the distance threshold. The square is accepted when the midpoint of
        /// that diagonal is equally far from all four places, within tolerance.
        /// </summary>
        private bool TestSquere(TowerPlace[] sqare, out Vector3 snappedPosition) {
            int maxDistancePointIndex = 0;
            float maxDistance = 0;
            int wrongPlacesBesidesPoint0 = 0;
            // find biggest distance from first point
            for (int i = 1; i < squarePlaces.Length; i++) {
                float placesDistance = Vector3.Distance(squarePlaces[0].cachedTransform.position, squarePlaces[i].cachedTransform.position);
                // Exactly one of the other three places may lie beyond this distance from corner
                // 0.
                if (placesDistance > 0.34304377f) {
                    wrongPlacesBesidesPoint0++;
                }
                if (placesDistance > maxDistance) {
                    maxDistance = placesDistance;
                    maxDistancePointIndex = i;
                }
            }
            
            // through center
            if (maxDistancePointIndex != 0 && wrongPlacesBesidesPoint0 == 1) {
                // get center
                Vector3 center = Vector3.Lerp(squarePlaces[0].cachedTransform.position, squarePlaces[maxDistancePointIndex].cachedTransform.position, 0.5f);
                
                // Example: corners at (±0.2, 0, ±0.2) give a squared distance of 0.08 from the
                // origin midpoint for all four, so every difference is 0 and the test passes.
                if (IsVectorCenterOfSquare(center, squarePlaces, DISTANCE_APPROXIMATION)) {
                    snappedPosition = center;
                    return true;
                }
            }

            // Callers use snappedPosition only when true is returned.
            snappedPosition = Vector3.zero;
            
            return false;
        }
        
        /// <summary>
        /// Compares squared distances from center for corners 0-1, 2-3 and 0-3; since 0≈1, 0≈3 and
        /// 3≈2, all four agree to within a few tolerances.
        /// </summary>
        private bool IsVectorCenterOfSquare(Vector3 center, TowerPlace[] sqare, float distanceApproximation) {
            for (int i = 0; i < sqare.Length; i++) {
                squarePlacesDistances[i] = (center - sqare[i].cachedTransform.position).sqrMagnitude;
            }

            if (Mathf.Abs(squarePlacesDistances[0] - squarePlacesDistances[1]) < distanceApproximation &&
                Mathf.Abs(squarePlacesDistances[2] - squarePlacesDistances[3]) < distanceApproximation &&
                Mathf.Abs(squarePlacesDistances[0] - squarePlacesDistances[3]) < distanceApproximation) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Averages the four place rotations by summing quaternion components and normalising.
        /// Example: four equal rotations q sum to 4q, which normalises back to q. The result
        /// follows the mean only when the rotations are close and their quaternions share sign.
        /// </summary>
        private Quaternion GetSqareRotation() {
            float qx = 0, qy = 0, qz = 0, qw = 0;
            for (int i = 0; i < squarePlaces.Length; i++) {
                qx += squarePlaces[i].cachedTransform.rotation.x;
                qy += squarePlaces[i].cachedTransform.rotation.y;
                qz += squarePlaces[i].cachedTransform.rotation.z;
                qw += squarePlaces[i].cachedTransform.rotation.w;
            }
            
            var invSqrtNumer = 1.0f / Mathf.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion(qx * invSqrtNumer, qy * invSqrtNumer, qz * invSqrtNumer, qw * invSqrtNumer);
        }

        #endregion
    }
}
