/*
 * Scales a range mesh on X and Z so its world half-width equals the given range. The scale is
 * reset first so the bounds measure the unscaled mesh.
 */
using UnityEngine;

namespace LORRETEC.Game {
    public class TowerRadius : MonoBehaviour {
        public MeshRenderer meshRenderer;

        public void SetRange(float newRange) {
            Transform t = GetComponent<Transform>();
            t.localScale = Vector3.one;

            float sizeXZ = meshRenderer.bounds.size.x / 2;
            float scale = 1 / sizeXZ * newRange;

            t.localScale = new Vector3(scale, 1, scale);
        }
    }
}
