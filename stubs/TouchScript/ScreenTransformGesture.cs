// Stand-in for the TouchScript plug-in's ScreenTransformGesture (not the real library): a transform gesture in
// screen space, as the cameras use it.
namespace TouchScript.Gestures.TransformGestures
{
    public class ScreenTransformGesture : TransformGestureBase
    {
    }
}
