// Stand-in for the LeTai Translucent Image asset (not the real library): plain holders, an Image that keeps the
// camera's source component it would blur.
using UnityEngine;

namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImage : UnityEngine.UI.Image
    {
        public TranslucentImageSource source;
    }

    public class TranslucentImageSource : MonoBehaviour
    {
    }
}
