/*
 * Turns touch input on a tower into selection and drag repositioning, using TouchScript gestures
 * added at runtime. A press selects the tower. A one-second long press starts repositioning
 * through a TowerMover if canMoveFunc allows it and lifts the tower with a short animation.
 * Dragging then passes screen positions to the mover, and release completes the move.
 * SetTowerHandlers must be called before any long press, because canMoveFunc is invoked without a
 * null check.
 */
using System;
using System.Collections;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;

namespace LORRETEC.Game
{
    [RequireComponent(typeof(DefensiveTower))]
    public class DefensiveTowerHandlers : MonoBehaviour
    {
        /// <summary>
        /// Units per second for the lift and slide; at 60 frames per second a step is about 0.17,
        /// so the 0.2 lift takes two frames.
        /// </summary>
        private const float TOWER_REPOSITIONING_ANIMATION_SPEED = 10f;
        private const float TOWER_REPOSITIONING_ANIMATION_HEIGHT = 0.2f;

        private const float TOWER_UNLOCK_REPOSITIONING_TIME = 1f;

        private DefensiveTower defensiveTower;
        private TowerMover towerMover;

        private PressGesture pressGesture;
        private LongPressGesture longPressGesture;
        private TransformGesture transformGesture;
        private ReleaseGesture releaseGesture;

        /// <summary>
        /// Set only by a long press that was allowed to move, and cleared on release; it gates
        /// dragging and the animation loop.
        /// </summary>
        private bool canBeMoved;

        public Action<bool> towerPlacingModeAction;
        public Action<DefensiveTower> towerSelectedAction;
        public Func<bool> canMoveFunc;
        public Action releaseAction;
        private Coroutine repositioningAnimation;

        private void Awake()
        {
            defensiveTower = GetComponent<DefensiveTower>();

            pressGesture = gameObject.AddComponent<PressGesture>();
            longPressGesture = gameObject.AddComponent<LongPressGesture>();
            longPressGesture.TimeToPress = TOWER_UNLOCK_REPOSITIONING_TIME;
            transformGesture = gameObject.AddComponent<TransformGesture>();
            transformGesture.Projection = TransformGesture.ProjectionType.Layer;
            // Only translation is recognized, so pinching or rotating does not change the tower.
            transformGesture.Type = TransformGesture.TransformType.Translation;
            releaseGesture = gameObject.AddComponent<ReleaseGesture>();

            // Friendly gestures can be recognized together, so the drag can continue from the same
            // touch that made the long press.
            transformGesture.AddFriendlyGesture(longPressGesture);

            towerMover = gameObject.AddComponent<TowerMover>();
        }

        private void OnEnable()
        {
            // These subscriptions are undone in OnDisable, and the gestures already exist because
            // Awake runs first.
            pressGesture.Pressed += PressedHandler;
            longPressGesture.LongPressed += LongPressedHandler;
            releaseGesture.Released += ReleasedHandler;
            transformGesture.Transformed += TransformedGestureHandler;
        }

        private void OnDisable()
        {
            pressGesture.Pressed -= PressedHandler;
            longPressGesture.LongPressed -= LongPressedHandler;
            releaseGesture.Released -= ReleasedHandler;
            transformGesture.Transformed -= TransformedGestureHandler;
        }

        public void SetTowerHandlers(Action<DefensiveTower> towerSelectedAction, Action<bool> towerPlacingModeAction, Func<bool> canMoveFunc)
        {
            this.towerSelectedAction = towerSelectedAction;
            this.towerPlacingModeAction = towerPlacingModeAction;
            this.canMoveFunc = canMoveFunc;

            // The first callback reports placing mode on and the other two report it off; each
            // lambda reads the field when it runs, so a later SetTowerHandlers call changes where
            // the reports go.
            towerMover.Setup(-1, null,
                i => { this.towerPlacingModeAction.Invoke(true); },
                (i, o) => { this.towerPlacingModeAction.Invoke(false); },
                x => { this.towerPlacingModeAction.Invoke(false); });
        }

        public TowerMover GetTowerMover()
        {
            return towerMover;
        }

        /// <summary>
        /// This method handles when the player clicks a tower of a level.
        /// </summary>
        private void PressedHandler(object sender, EventArgs e)
        {
            // Fires on every press, including one that goes on to become a long press.
            towerSelectedAction?.Invoke(defensiveTower);
        }

        /// <summary>
        /// If the player make a long press on a tower, the player can move the tower by dragging it to an empty spot within the level bounds.
        /// </summary>
        private void LongPressedHandler(object sender, EventArgs e)
        {
            var movableTower = GetComponent<MovableTower>();

            if (canMoveFunc())
            {
                canBeMoved = true;
                var targetPos = towerMover.StartRepositioning(movableTower);
                // The tower is lifted 0.2 above the position the mover returns.
                StartRepositioningAnimation(new Vector3(targetPos.x, targetPos.y + TOWER_REPOSITIONING_ANIMATION_HEIGHT, targetPos.z));
            }
        }

        /// <summary>
        /// When the player move a tower, we get the screen position from the transform gesture and send it to the mover to get 
        /// the desired element.
        /// </summary>
        private void TransformedGestureHandler(object sender, EventArgs e)
        {
            if (canBeMoved)
            {
                // Once a drag arrives the lift animation stops, so only the mover sets the
                // position.
                StopRepositioningAnimation();
                towerMover.TransformedEvent(transformGesture.ScreenPosition);
            }
        }

        /// <summary>
        /// When player stop touching the screen, we stop tower moving event.
        /// After that we call the "release action" delegate.
        /// </summary>
        private void ReleasedHandler(object sender, EventArgs e)
        {
            if (canBeMoved)
            {
                StopRepositioningAnimation();
                towerMover.TransformCompletedEvent();
                canBeMoved = false;
            }
            // Runs on every release, whether or not a move was in progress.
            releaseAction?.Invoke();
        }

        private void StartRepositioningAnimation(Vector3 targetPosition)
        {
            // Stops any running animation first, so only one coroutine moves the tower.
            StopRepositioningAnimation();
            repositioningAnimation = StartCoroutine(RepositioningAnimation(targetPosition));
        }

        private void StopRepositioningAnimation()
        {
            if (repositioningAnimation != null)
            {
                StopCoroutine(repositioningAnimation);
                repositioningAnimation = null;
            }
        }

        private IEnumerator RepositioningAnimation(Vector3 targetPosition)
        {
            // Ends when moving is no longer allowed or the tower is within 0.001 of the target.
            while (canBeMoved && Vector3.Distance(targetPosition, transform.position) > 0.001f)
            {
                var updatedPosition = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * TOWER_REPOSITIONING_ANIMATION_SPEED);
                // Rises first: only the y of each step is applied until the height matches, then
                // the full step is used. That y comes from a step along the full 3D direction, so
                // the rise is slower when the target is also offset sideways.
                if (Mathf.Abs(transform.position.y - targetPosition.y) > 0.001f)
                {
                    transform.position = new Vector3(transform.position.x, updatedPosition.y, transform.position.z);
                    yield return null;
                }
                else
                {
                    transform.position = updatedPosition;
                    yield return null;
                }
            }
        }
    }
}
