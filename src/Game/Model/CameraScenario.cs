/*
 * Bundles a camera path, a focus transform and a set of CameraLimits as one serializable unit.
 */
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class CameraScenario
    {
        public UnitsPath path;
        public Transform focus;
        public CameraLimits limits;
    }
}
