// Stand-in for Unity's Camera (not the real engine): nothing is rendered. It keeps its settings and projects
// points with a plain perspective projection from its transform, the field of view (vertical, in degrees) and
// the screen size (Screen, or the target texture when it has one).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The cameras enabled on active objects, in the order they were enabled.</summary>
        private static readonly List<Camera> enabledCameras = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                enabledCameras.RemoveAll(c => !c);
                return enabledCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;

        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        private void OnEnable() => enabledCameras.Add(this);

        private void OnDisable() => enabledCameras.Remove(this);

        private float TanHalfFov => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Screen pixels (origin bottom left) and, in z, the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float x = local.x / (depth * TanHalfFov * aspect);
            float y = local.y / (depth * TanHalfFov);
            return new Vector3((x + 1) * 0.5f * pixelWidth, (y + 1) * 0.5f * pixelHeight, local.z);
        }

        /// <summary>The ray from the near plane through a screen point, in world space.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / pixelWidth * 2 - 1;
            float y = position.y / pixelHeight * 2 - 1;
            var local = new Vector3(x * TanHalfFov * aspect, y * TanHalfFov, 1);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }
}
