/*
 * Records the transform and its position on Awake or when Init is called. Update, which also runs
 * in edit mode, refreshes the recorded position whenever the object moves more than 0.01 units.
 */
using UnityEngine;

namespace LORRETEC.Game {
    [ExecuteInEditMode]
    public class UnitsPathPoint : MonoBehaviour {
        private Transform pathPointTransform = null;
        private Vector3 previousPosition = Vector3.zero;

        private void Awake() {
            Init();
        }

        public void Init() {
            pathPointTransform = this.transform;
            previousPosition = pathPointTransform.position;
        }

        void Update() {
            if (Vector3.Distance(pathPointTransform.position, previousPosition) > 0.01f) {
                previousPosition = pathPointTransform.position;
            }
        }
    }
}
