/*
 * Runs the main menu camera: drag gestures either rotate the camera or pan its local position,
 * pinches change the field of view, and taps raycast into the scene to notify a TouchListener.
 * Call SetLimits first, because it picks rotation or panning and supplies the bounds that drags
 * and idle shake are checked against. SetTarget locks out all gestures while the camera turns
 * toward a transform, then runs a one-shot callback. Each frame, Update turns toward the target,
 * eases both cameras' field of view toward the zoom goal, and applies the idle and movement
 * shakes.
 */
using EZCameraShake;
using I2.Loc;
using System;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Game.MainMenu {

    public class MainMenuCameraController : MonoBehaviour {
        public const float LEVEL_TRANSITION_ZOOM_SPEED = 6;
      
        /// <summary>
        /// Multiplied by Time.deltaTime to give a per-frame lerp fraction, so larger values
        /// converge faster; it is also the default zoomSpeed.
        /// </summary>
        private const float SMOOTH_SPEED = 3f;
        private const float IDLE_X_COEF = 0.4f;
        /// <summary>
        /// In degrees; once the rotation is this close to facing the target, the turn is finished
        /// by snapping.
        /// </summary>
        private const float ANGLE_TOLERANCE = 0.1f;

        public UnityEngine.Camera uiCamera;

        public float rotationSpeed;
        public float movementSpeed;
        public float scaleSpeed;

        public float idleEffectMagnitude = 0.08f;
        public float idleEffectRoughness = 0.1f;

        public float moveEffectMagnitude = 1.5f;
        public float moveEffectRoughness = 0.9f;
        
        public ScreenTransformGesture transformGesture;
        public ScreenTransformGesture scaleGesture;

        public TouchScript.Gestures.TapGesture tapGesture;

        public float ZoomValue {
            get {
                return zoomValue;
            }
            set {
                // Clamped to 0..1, so a pinch that overshoots stops at the end of the zoom range;
                // UpdateZoom then recomputes the field-of-view goal, which Update eases toward.
                zoomValue = Mathf.Clamp01(value);

                UpdateZoom();
            }
        }

        public bool Locked {
            get {
                // A focus target disables all three gesture handlers until SetTarget(null) clears
                // it.
                return targetFocus != null;
            }
        }
     
        private CameraShakeInstance idleShaker;
        private CameraShakeInstance moveShaker;

        private CameraLimits currentLimits;
        private float baseFieldOfView;
        
        private Transform cachedTransform;
        private UnityEngine.Camera cachedCamera;      

        private Transform targetFocus;
        private Vector3 targetLocalPosition;

        private float targetFieldOfView;
        private Action targetHandler;
        private float zoomSpeed;     

        private float zoomValue;

        private CameraBehaviour cameraBehaviour;
        
        private void Awake() {
            cachedTransform = GetComponent<Transform>();
            cachedCamera = GetComponent<UnityEngine.Camera>();

            baseFieldOfView = cachedCamera.fieldOfView;
            targetFieldOfView = baseFieldOfView;

            // Both shakers are faded out at once, so neither moves the camera until StartFadeIn is
            // called on it.
            idleShaker = new CameraShakeInstance(idleEffectMagnitude, idleEffectRoughness);
            idleShaker.StartFadeOut(0);
            
            moveShaker = new CameraShakeInstance(moveEffectMagnitude, moveEffectRoughness);
            moveShaker.StartFadeOut(0);

            zoomSpeed = SMOOTH_SPEED;
        }

        private void OnEnable() {
            transformGesture.Transformed += TransformGestureHandler;
            scaleGesture.Transformed += ScaleGestureHandler;
            tapGesture.Tapped += TapGestureHandler;
        }

        private void OnDisable() {
            transformGesture.Transformed -= TransformGestureHandler;
            scaleGesture.Transformed -= ScaleGestureHandler;
            tapGesture.Tapped -= TapGestureHandler;
        }
        
        private void Update() {
            if (targetFocus != null) {
                // While a focus target is set, the camera slerps toward facing it each frame, and
                // LookAtCompletedHandler snaps the last fraction once within tolerance.
                var wishedRotation = Quaternion.LookRotation(targetFocus.position - cachedTransform.position);

                if (Quaternion.Angle(cachedTransform.rotation, wishedRotation) > ANGLE_TOLERANCE) {
                    cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, wishedRotation, Time.deltaTime * SMOOTH_SPEED);
                } else {
                    LookAtCompletedHandler();
                }               
            }

            // The easing is exponential: each frame covers deltaTime*zoomSpeed of the remaining
            // gap. The uiCamera gets the same value so both cameras stay in sync.
            if (!Mathf.Approximately(targetFieldOfView, cachedCamera.fieldOfView)) {
                var lerp = Mathf.Lerp(cachedCamera.fieldOfView, targetFieldOfView, Time.deltaTime * zoomSpeed);
                cachedCamera.fieldOfView = lerp;
                uiCamera.fieldOfView = lerp;
            }

            UpdateShake();
        }

        /// <summary>
        /// ZoomValue = 0 makes the field-of-view goal exactly baseFieldOfView whether or not limits
        /// are set, so locking always eases back to the base view. With animated false, the camera
        /// snaps to the target and the callback runs right away; otherwise Update runs it when the
        /// turn completes.
        /// </summary>
        public void SetTarget(Transform target, bool animated = true, Action targetHandler = null) {
            this.targetHandler = targetHandler;
            targetFocus = target;
            ZoomValue = 0;

            if (target != null) {
                targetLocalPosition = Vector3.zero;
                // The idle shake is stopped while focused, and clearing the target fades it back
                // in over 2 seconds.
                idleShaker.StartFadeOut(0);

                if (!animated) {
                    LookAtCompletedHandler();
                }
            } else {
                idleShaker.StartFadeIn(2);
            }
        }

        public void SetLimits(CameraLimits limits) {
            // In rotation mode, the given limits are offsets added to the camera's current Euler
            // angles, so the bounds are relative to where it faces when this is called. Movement
            // mode stores the limits object as is.
            if (!limits.movementInsteadOfRotation) {
                cameraBehaviour = CameraBehaviour.Rotation;
                var rotation = cachedTransform.rotation.eulerAngles;

                currentLimits = new CameraLimits();

                currentLimits.maxHorizontalValue = NormalizeАngle(limits.maxHorizontalValue + rotation.y);
                currentLimits.minHorizontalValue = NormalizeАngle(limits.minHorizontalValue + rotation.y);

                currentLimits.maxVerticalValue = NormalizeАngle(limits.maxVerticalValue + rotation.x);
                currentLimits.minVerticalValue = NormalizeАngle(limits.minVerticalValue + rotation.x);

                currentLimits.maxZoom = limits.maxZoom;
            } else {
                cameraBehaviour = CameraBehaviour.Movement;
                currentLimits = limits;
            }
        }

        public CameraLimits GetCurrentLimit() {
            return currentLimits;
        }

        public void ResetLimits() {
            currentLimits = null;
        }

        public void ResetZRotation() {
            var rotation = cachedTransform.rotation.eulerAngles;
            cachedTransform.rotation = Quaternion.Euler(rotation.x, rotation.y, 0); 
        }

        public void MovementEffect(bool isActive) {
            if (isActive) {
                moveShaker.StartFadeIn(0f);
                
                // Resetting the pan target and the position together stops the camera from
                // drifting back to an old pan point once the movement shake fades.
                targetLocalPosition = Vector3.zero;
                cachedTransform.localPosition = targetLocalPosition;
            } else {
                moveShaker.StartFadeOut(1f);
            }
        }

        public void SetTargetPosition(Vector3 targetLocalPosition) {
            this.targetLocalPosition = targetLocalPosition;

            CheckBoundaries();
        }

        public void SetZoomSpeed(float newSpeed) {
            zoomSpeed = newSpeed;
        }

        /// <summary>
        /// The handler is nulled after it runs, so later frames that keep snapping to the target do
        /// not call it again.
        /// </summary>
        private void LookAtCompletedHandler() {
            cachedTransform.LookAt(targetFocus);

            if (targetHandler != null) {
                targetHandler();
                targetHandler = null;
            }
        }       

        private void CheckBoundaries() {
            // Without limits, both rotation and panning are unconstrained.
            if (currentLimits != null) {
                if (!currentLimits.movementInsteadOfRotation) {
                    var rotation = cachedTransform.rotation.eulerAngles;
                    rotation.y = currentLimits.CheckHorizontalAngle(rotation.y);
                    rotation.x = currentLimits.CheckVerticalAngle(rotation.x);

                    // Rotation mode writes the checked angles straight back to the transform;
                    // movement mode only adjusts the pan goal, which UpdateShake eases toward.
                    cachedTransform.rotation = Quaternion.Euler(rotation);
                } else {
                    targetLocalPosition.x = currentLimits.CheckHorizontalPosition(targetLocalPosition.x);
                    targetLocalPosition.z = currentLimits.CheckVerticalPosition(targetLocalPosition.z);
                }
            }
        }

        private float NormalizeАngle(float angle) {
            return MathHelper.NormalizeАngle(angle);
        }

        private void UpdateZoom() {
            if (currentLimits == null) {
                targetFieldOfView = baseFieldOfView;
            }  else {
                // Example: with a base of 60, maxZoom 0.5 and zoomValue 1, the goal is 60 +
                // 1*(60*0.5) = 90. With maxZoom 1.5 the same input gives 30, and zoomValue 0
                // always gives 60.
                targetFieldOfView = baseFieldOfView + zoomValue * (baseFieldOfView * (1 - currentLimits.maxZoom));
            }
           
        }

        private void UpdateShake() {          
            if (idleShaker.CurrentState != CameraShakeState.Inactive) {
                var wishedPosition = idleShaker.UpdateShake();
                var eulerAngles = cachedTransform.localEulerAngles;

                // The idle shake offsets local Euler angles, with pitch damped to 40% of yaw, and
                // the result is checked against the limits so the shake cannot push past them.
                cachedTransform.localEulerAngles = new Vector3(eulerAngles.x + wishedPosition.x * IDLE_X_COEF,
                                                               eulerAngles.y + wishedPosition.y,
                                                               eulerAngles.z);

                CheckBoundaries();
            }

            // While the movement shake is active it overwrites localPosition outright, so pan
            // input only shows once it is fully inactive and the position eases toward
            // targetLocalPosition again.
            if (moveShaker.CurrentState != CameraShakeState.Inactive) {
                var wishedPosition = moveShaker.UpdateShake();
                cachedTransform.localPosition = wishedPosition;
            } else {
                cachedTransform.localPosition = Vector3.Lerp(cachedTransform.localPosition, targetLocalPosition, Time.deltaTime * SMOOTH_SPEED);
            }
        }

        private void TransformGestureHandler(object sender, EventArgs e) {
            if (Locked)
                return;
            
            // cameraBehaviour stays at its default, Rotation, until SetLimits chooses otherwise.
            if (cameraBehaviour == CameraBehaviour.Rotation) {
                var delta = transformGesture.DeltaPosition * rotationSpeed;

                var rotation = cachedTransform.rotation.eulerAngles;

                // A vertical drag pitches the camera and a horizontal drag yaws it the opposite
                // way. Roll is forced to 0 on every drag.
                cachedTransform.rotation = Quaternion.Euler(rotation.x + delta.y, rotation.y - delta.x, 0);
            }

            if (cameraBehaviour == CameraBehaviour.Movement) {
                var delta = transformGesture.DeltaPosition * movementSpeed;

                // Panning maps screen X to world X and screen Y to world Z, and Y is held at 0.
                targetLocalPosition = new Vector3(targetLocalPosition.x + delta.x, 0, targetLocalPosition.z + delta.y);
            }

            CheckBoundaries();
        }
        
        private void ScaleGestureHandler(object sender, EventArgs e) {
            if (Locked)
                return;
            
            // DeltaScale is 1 when there is no change. Example: a pinch-out of 1.1 with scaleSpeed
            // 2 adds 0.2 to the zoom.
            ZoomValue += (scaleGesture.DeltaScale - 1) * scaleSpeed;
        }

        private void TapGestureHandler(object sender, EventArgs e) {
            if (Locked)
                return;
            
            // Only the first collider hit along the ray is checked, so an object without a
            // TouchListener in front blocks the ones behind it.
            var ray = cachedCamera.ScreenPointToRay(tapGesture.ScreenPosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                var touchListener = hit.transform.gameObject.GetComponent<TouchListener>();

                if (touchListener != null) {
                    touchListener.OnTap();
                }
            }
        }

        public enum CameraBehaviour {
            Rotation,
            Movement
        }
    }
}
