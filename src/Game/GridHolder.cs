/*
 * Empty component; its presence on a GameObject is all it supplies.
 */
using UnityEngine;

namespace LORRETEC.Game
{
    public class GridHolder : MonoBehaviour
    {
    }
}
