/*
 * The level's main camera. Its gestures (TouchScriptHandler) are made in Awake when it has none. A
 * drag pans the camera over the ground, a pinch zooms by field of view and a two-finger twist turns
 * it around the vertical axis, each within its limits; a tap raycasts and calls OnTap on the
 * TouchListener it hits. Other scripts subscribe to the same gestures (the level tutorial).
 * Position, turn and zoom ease towards their targets in unscaled time, so the camera also moves
 * while the game is paused or sped up.
 */
using System;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.Camera
{
    [Serializable]
    public class TouchScriptHandler
    {
        public TapGesture tapGesture;
        public PressGesture pressGesture;
        public ReleaseGesture releaseGesture;
        public ScreenTransformGesture moveGesture;
        public ScreenTransformGesture scaleGesture;
        public ScreenTransformGesture rotateGesture;
    }

    [RequireComponent(typeof(UnityEngine.Camera))]
    public class LorretecCameraController : MonoBehaviour
    {
        private const float SMOOTH_SPEED = 3f;

        public float movementSpeed = 0.01f;
        public float rotationSpeed = 1f;
        public float scaleSpeed = 1f;

        /// <summary>
        /// Pan limits as offsets from the initial position (horizontal is x, vertical is z) and
        /// the zoom limit; null leaves the pan free and the zoom off.
        /// </summary>
        public CameraLimits movementLimits;

        /// <summary>
        /// Turn limits in degrees from the initial heading (horizontal); null leaves it free.
        /// </summary>
        public CameraLimits rotationLimits;

        public TouchScriptHandler TouchScriptHandler
        {
            get
            {
                return touchScriptHandler;
            }
        }

        public float ZoomValue
        {
            get
            {
                return zoomValue;
            }
            set
            {
                zoomValue = Mathf.Clamp01(value);

                UpdateZoom();
            }
        }

        [SerializeField]
        private TouchScriptHandler touchScriptHandler;

        private Transform cachedTransform;
        private UnityEngine.Camera cachedCamera;

        private Vector3 initialPosition;
        private Vector3 initialEulerAngles;
        private float baseFieldOfView;

        private Vector3 targetOffset;
        private float targetYaw;
        private float currentYaw;
        private float targetFieldOfView;
        private float zoomValue;

        private void Awake()
        {
            cachedTransform = GetComponent<Transform>();
            cachedCamera = GetComponent<UnityEngine.Camera>();

            initialPosition = cachedTransform.position;
            initialEulerAngles = cachedTransform.rotation.eulerAngles;

            baseFieldOfView = cachedCamera.fieldOfView;
            targetFieldOfView = baseFieldOfView;

            // Gestures set up with the camera are kept; a camera built without them gets them here.
            if (touchScriptHandler == null)
            {
                touchScriptHandler = CreateTouchScriptHandler();
            }
        }

        private void OnEnable()
        {
            touchScriptHandler.moveGesture.Transformed += MoveGestureHandler;
            touchScriptHandler.scaleGesture.Transformed += ScaleGestureHandler;
            touchScriptHandler.rotateGesture.Transformed += RotateGestureHandler;
            touchScriptHandler.tapGesture.Tapped += TapGestureHandler;
        }

        private void OnDisable()
        {
            touchScriptHandler.moveGesture.Transformed -= MoveGestureHandler;
            touchScriptHandler.scaleGesture.Transformed -= ScaleGestureHandler;
            touchScriptHandler.rotateGesture.Transformed -= RotateGestureHandler;
            touchScriptHandler.tapGesture.Tapped -= TapGestureHandler;
        }

        private void Update()
        {
            var step = Time.unscaledDeltaTime * SMOOTH_SPEED;

            cachedTransform.position = Vector3.Lerp(cachedTransform.position, initialPosition + targetOffset, step);

            currentYaw = Mathf.Lerp(currentYaw, targetYaw, step);
            cachedTransform.rotation = Quaternion.Euler(initialEulerAngles.x, initialEulerAngles.y + currentYaw, initialEulerAngles.z);

            if (!Mathf.Approximately(targetFieldOfView, cachedCamera.fieldOfView))
            {
                cachedCamera.fieldOfView = Mathf.Lerp(cachedCamera.fieldOfView, targetFieldOfView, step);
            }
        }

        /// <summary>
        /// Eases the camera back to the position, heading and zoom it started the level with.
        /// </summary>
        public void MoveToInitialPosition()
        {
            targetOffset = Vector3.zero;
            targetYaw = 0;
            ZoomValue = 0;
        }

        /// <summary>
        /// The first collider in mask under a screen point, or null when the ray hits nothing.
        /// </summary>
        public RaycastHit? RaycastScreenPoint(Vector2 screenPoint, LayerMask mask)
        {
            var ray = cachedCamera.ScreenPointToRay(screenPoint);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
            {
                return hit;
            }

            return null;
        }

        private TouchScriptHandler CreateTouchScriptHandler()
        {
            var handler = new TouchScriptHandler();

            handler.tapGesture = gameObject.AddComponent<TapGesture>();
            handler.pressGesture = gameObject.AddComponent<PressGesture>();
            handler.releaseGesture = gameObject.AddComponent<ReleaseGesture>();

            handler.moveGesture = gameObject.AddComponent<ScreenTransformGesture>();
            handler.moveGesture.Type = TransformGestureBase.TransformType.Translation;

            handler.scaleGesture = gameObject.AddComponent<ScreenTransformGesture>();
            handler.scaleGesture.Type = TransformGestureBase.TransformType.Scaling;

            handler.rotateGesture = gameObject.AddComponent<ScreenTransformGesture>();
            handler.rotateGesture.Type = TransformGestureBase.TransformType.Rotation;

            return handler;
        }

        private void UpdateZoom()
        {
            if (movementLimits == null)
            {
                targetFieldOfView = baseFieldOfView;
            }
            else
            {
                targetFieldOfView = baseFieldOfView + zoomValue * (baseFieldOfView * (1 - movementLimits.maxZoom));
            }
        }

        private void MoveGestureHandler(object sender, EventArgs e)
        {
            var delta = touchScriptHandler.moveGesture.DeltaPosition * movementSpeed;

            // The ground follows the finger, so the camera moves the other way, along its heading.
            var heading = Quaternion.Euler(0, initialEulerAngles.y + targetYaw, 0);
            var offset = targetOffset + heading * new Vector3(-delta.x, 0, -delta.y);

            if (movementLimits != null)
            {
                offset.x = movementLimits.CheckHorizontalPosition(offset.x);
                offset.z = movementLimits.CheckVerticalPosition(offset.z);
            }

            targetOffset = offset;
        }

        private void ScaleGestureHandler(object sender, EventArgs e)
        {
            ZoomValue += (touchScriptHandler.scaleGesture.DeltaScale - 1) * scaleSpeed;
        }

        private void RotateGestureHandler(object sender, EventArgs e)
        {
            var yaw = targetYaw + touchScriptHandler.rotateGesture.DeltaRotation * rotationSpeed;

            if (rotationLimits != null)
            {
                yaw = rotationLimits.CheckHorizontalAngle(yaw);
            }

            targetYaw = yaw;
        }

        private void TapGestureHandler(object sender, EventArgs e)
        {
            var ray = cachedCamera.ScreenPointToRay(touchScriptHandler.tapGesture.ScreenPosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                var touchListener = hit.transform.gameObject.GetComponent<TouchListener>();

                if (touchListener != null)
                {
                    touchListener.OnTap();
                }
            }
        }
    }
}
