/*
 * Drag-and-drop placement of a shop item through a TouchScript translation gesture added by
 * CreateTransformGesture. When a drag starts, the item prefab is instantiated if none exists. Each
 * move raycasts the touch point against the Default layer, places the item at the hit with a fixed
 * offset and rotates it to match the ground that was hit. On release the item is initialized and
 * reported if the spot was valid; otherwise it is destroyed and the placement is aborted.
 * Disabling the component unsubscribes from the gesture and removes it.
 */
using System;
using UnityEngine;
using TouchScript.Gestures.TransformGestures;
using LORRETEC.Game.Camera;

namespace LORRETEC.Game
{
	/// <summary>
	/// Shop item mover to place it over the level
	/// </summary>
    public class ShopItemMover : ShopItemInstaller
    {
        private LayerMask mask;
        private TransformGesture gesture;
        private MovableShopItem movableShopItem;
        private LorretecCameraController cameraController;

        /// <summary>
        /// x is added to world X and y to world Z. For example, a hit at (2, 0, 3) puts the item at
        /// (2.8, 0, 3.2).
        /// </summary>
        private readonly Vector2 MOVING_OFFSET = new Vector2(0.8f, 0.2f);

        void OnEnable()
        {
            // Looked up on every enable; the main camera must carry LorretecCameraController for
            // the raycasts in TransformedEvent.
            mask = LayerMask.GetMask("Default");
			cameraController = UnityEngine.Camera.main.GetComponent<LorretecCameraController>();
        }

        void OnDisable()
        {
            if (gesture != null)
            {
                gesture.Transformed -= TransformedGestureHandler;
                gesture.TransformStarted -= TransformStartedHandler;
                gesture.TransformCompleted -= TransformCompletedHandler;
                Destroy(gesture);
            }
        }
        /// <summary>
        /// Create gesture component for using drag&amp;drop.
        /// </summary>
        public void CreateTransformGesture()
        {
            gesture = gameObject.AddComponent<TransformGesture>();
            gesture.Projection = TransformGesture.ProjectionType.Layer;
            gesture.Type = TransformGesture.TransformType.Translation;
            gesture.Transformed += TransformedGestureHandler;
            gesture.TransformStarted += TransformStartedHandler;
            gesture.TransformCompleted += TransformCompletedHandler;
        }

        public void TransformedEvent(Vector2 screenPosition)
		{
			RaycastHit? hit = cameraController.RaycastScreenPoint(screenPosition, mask);
			// A miss leaves the item where it was and does not change its availability flag.
			if (hit != null)
			{
				// Any hit on the Default layer marks the spot as available.
				movableShopItem.IsAvailableForPlacing = true;
				var position = new Vector3(hit.Value.point.x + MOVING_OFFSET.x, hit.Value.point.y, hit.Value.point.z + MOVING_OFFSET.y);
				movableShopItem.cachedTransform.position = position;

				// Ground with WorldGroundCustomRotation sets its own rotation; otherwise the item
				// copies the rotation of the hit collider's transform.
				WorldGroundCustomRotation worldGroundCustomRotation = hit.Value.collider.GetComponent<WorldGroundCustomRotation>();
				if (worldGroundCustomRotation != null)
				{
					movableShopItem.cachedTransform.rotation = worldGroundCustomRotation.customRotation;
				}
				else
				{
					movableShopItem.cachedTransform.rotation = hit.Value.collider.transform.rotation;
				}
                movableShopItem.Moved();
			}
        }

        public void TransformStartedEvent()
        {
            PlacementStarted();

            // An existing instance is reused; Unity's null check also treats a destroyed item as
            // missing, so a fresh one is made after an abort.
            if (movableShopItem == null)
            {
                movableShopItem = Instantiate(itemGameObjectPrefab).GetComponent<MovableShopItem>();
            }
        }

        public void TransformCompletedEvent()
        {
            // Release with no valid hit during the drag destroys the instance and reports an abort
            // instead of completion.
            if (movableShopItem.IsAvailableForPlacing)
            {
                movableShopItem.Initialize();
                PlacementCompleted(movableShopItem.gameObject);
            }
            else
            {
                Destroy(movableShopItem.gameObject);
                PlacementAborted();
            }
        }

        private void TransformedGestureHandler(object sender, EventArgs e)
        {
            // Each move event passes the gesture's current screen position to the raycast.
            TransformedEvent(gesture.ScreenPosition);
        }

        private void TransformStartedHandler(object sender, EventArgs e)
        {
            TransformStartedEvent();
        }

        private void TransformCompletedHandler(object sender, EventArgs e)
        {
            TransformCompletedEvent();
        }
    }
}
