// Stand-in for Unity's Physics, Ray and RaycastHit (not the real engine): queries against the enabled colliders
// of active objects, and, each frame (called by the frame loop), OnTriggerEnter/Stay/Exit messages to both
// sides of every pair whose bounds overlap where one side is a trigger. There is no simulation and no
// rigidbody: triggers fire without one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => directionValue;
            set => directionValue = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + directionValue * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        /// <summary>
        /// Unity gives the transform of the rigidbody the collider is attached to when there is
        /// one; there are no rigidbodies here, so this is always the collider's own transform.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>Trigger pairs that overlapped last frame, the lower instance id first.</summary>
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders(int layerMask)
        {
            Collider.Live.RemoveAll(c => !c);
            return Collider.Live.Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>The nearest collider the ray enters within maxDistance on the masked layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                if (!c.Raycast(ray, maxDistance, out float distance, out Vector3 normal)) continue;
                if (found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end) => Linecast(start, end, DefaultRaycastLayers);

        /// <summary>Whether any collider on the masked layers lies on the segment from start to end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Raycast(new Ray(start, end - start), out _, Vector3.Distance(start, end), layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);

        /// <summary>
        /// A box counts here when its world-axis bounds reach the sphere, so a rotated box can be
        /// returned that Unity, which tests the box itself, would leave out.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => c.OverlapsSphere(position, radius)).ToArray();

        internal static void ProcessTriggers()
        {
            List<Collider> live = Colliders(AllLayers);
            Bounds[] bounds = live.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Unity tests the shapes themselves, so two spheres whose bounds overlap only
                    // near their corners get trigger messages here but none in Unity.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
                        continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }

            var entered = now.Where(p => !touching.Contains(p)).ToList();
            var stayed = now.Where(p => touching.Contains(p)).ToList();
            var exited = touching.Where(p => !now.Contains(p)).ToList();
            touching.Clear();
            touching.UnionWith(now);

            Send(entered, "OnTriggerEnter");
            Send(stayed, "OnTriggerStay");
            Send(exited, "OnTriggerExit");
        }

        private static void Send(List<(Collider, Collider)> pairs, string message)
        {
            foreach ((Collider a, Collider b) in pairs)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        private static void Send(Collider to, Collider other, string message)
        {
            if (to && to.gameObject.activeInHierarchy)
                to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
