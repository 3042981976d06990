// Stand-in for Unity's colliders (not the real engine): plain shapes placed by their transform, for the
// stand-in's Physics queries and trigger messages. A box is tested as the box it is (rotated and scaled by its
// transform) by rays and by its world-axis bounds otherwise; a sphere is a sphere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        /// <summary>The colliders on active objects, in the order they became active.</summary>
        internal static readonly List<Collider> Live = new List<Collider>();

        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>The world-axis box around the collider.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>Where a ray (with a unit direction) first enters the shape, within maxDistance.</summary>
        internal abstract bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal);

        internal virtual bool OverlapsSphere(Vector3 center, float radius) => bounds.SqrDistance(center) <= radius * radius;

        private void OnEnable() => Live.Add(this);

        private void OnDisable() => Live.Remove(this);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
                var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x,
                        (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
                return world;
            }
        }

        /// <summary>A slab test in the box's own space, where the box is axis-aligned.</summary>
        internal override bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 scale = transform.lossyScale;
            Quaternion toLocal = Quaternion.Inverse(transform.rotation);
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 turned = toLocal * ray.direction;
            var direction = new Vector3(turned.x / scale.x, turned.y / scale.y, turned.z / scale.z);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;

            float enter = 0, exit = maxDistance;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-9f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit) return false;
            }
            if (enterAxis < 0) return false; // the ray starts inside the box: Unity reports no hit
            distance = enter;
            var localNormal = Vector3.zero;
            localNormal[enterAxis] = direction[enterAxis] > 0 ? -1 : 1;
            normal = (transform.rotation * new Vector3(localNormal.x / scale.x, localNormal.y / scale.y, localNormal.z / scale.z)).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        private Vector3 WorldCenter => transform.TransformPoint(center);

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius));

        internal override bool OverlapsSphere(Vector3 center, float radius) =>
            (WorldCenter - center).magnitude <= WorldRadius + radius;

        internal override bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 toOrigin = ray.origin - c;
            float b = Vector3.Dot(toOrigin, ray.direction);
            float q = toOrigin.sqrMagnitude - r * r;
            if (q <= 0) return false; // the ray starts inside the sphere: Unity reports no hit
            float disc = b * b - q;
            if (disc < 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }
}
