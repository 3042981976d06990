// Stand-in for the TouchScript plug-in's TransformGesture (not the real library): a transform gesture on an object,
// with the projection its callers set.
namespace TouchScript.Gestures.TransformGestures
{
    public class TransformGesture : TransformGestureBase
    {
        public enum ProjectionType
        {
            Camera,
            Layer
        }

        public ProjectionType Projection { get; set; } = ProjectionType.Layer;
    }
}
