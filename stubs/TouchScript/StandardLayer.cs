// Stand-in for the TouchScript plug-in's StandardLayer (not the real library): holds the LayerMask of the objects
// the layer lets touches reach; the stand-in gestures are driven directly, so nothing else reads it.
using UnityEngine;

namespace TouchScript.Layers
{
    public class StandardLayer : MonoBehaviour
    {
        public LayerMask LayerMask { get; set; } = -1;
    }
}
