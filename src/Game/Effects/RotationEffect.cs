/*
 * Spins the object every frame around rotationAxis by rotationSpeed degrees per second, scaled by
 * the frame time.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class RotationEffect : MonoBehaviour
    {
        public Vector3 rotationAxis;
        public float rotationSpeed;

        void Update()
        {
            transform.Rotate(rotationAxis, rotationSpeed * Time.deltaTime);
        }
    }
}
