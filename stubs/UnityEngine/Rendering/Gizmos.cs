// Stand-in for Unity's Gizmos (not the real engine): gizmos are drawn only in the editor's scene view, which
// the stand-in does not have, and it never sends OnDrawGizmos; the colour is kept and the shapes go nowhere.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
            // No scene view to draw in.
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            // No scene view to draw in.
        }
    }
}
