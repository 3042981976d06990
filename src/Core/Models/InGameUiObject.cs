/*
 * Plain holder pairing a UI transform with a scene transform, an offset and a depth.
 */
using UnityEngine;

namespace LORRETEC.Core.Models
{
    public class InGameUiObject
    {
        public Transform uiObjectTransform;
        public Transform inGameObjectTransform;
        public Vector3 vOffset;
        public float depth;
    }
}
