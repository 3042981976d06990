/*
 * Holds one rotation value that other components can read.
 */
using UnityEngine;

namespace LORRETEC.Game
{
    public class WorldGroundCustomRotation : MonoBehaviour
    {
        public Quaternion customRotation;
    }
}
