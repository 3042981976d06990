/*
 * Runs a twelve-step in-game tutorial and a separate pause-menu tutorial over the HUD. Each
 * numbered step pairs a container in stepContainers with an activator in tutorialStepsActivators.
 * NextStep tears down the previous activator and sets up the next one, and the controller exits
 * after the last step. Activators raise chosen HUD canvases above the background with
 * overrideSorting, switch UI hit testing on the touch layer, and swap shop, grid and tower
 * callbacks so that a step advances only on the action it teaches. InitializeTutorial subscribes
 * the touch handlers and OnDisable removes them.
 */
using System;
using I2.Loc;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Layers;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game;
using LORRETEC.Game.Camera;
using LORRETEC.Ui.View.Game;
using LORRETEC.Ui.View.Game.Tutorial;

namespace LORRETEC.Ui.Controllers.Game
{
    public class LevelTutorialViewController : MonoBehaviour
    {
        private const int TUTORIAL_STEPS_COUNT = 12;

        /// <summary>
        /// Highlighted HUD canvases are raised to orders 21 to 23. Step views receive 27 for their
        /// overlay images, which puts those images above every highlighted canvas.
        /// </summary>
        private const int BASE_SORT_OREDER = 21;
        private const int SORT_OREDER_FOR_OVERLAY_IMAGES = 27;

        /// <summary>
        /// Only the shop item at this index advances steps 7 and 8, and its installer is the one
        /// hooked in step 9.
        /// </summary>
        private const int SHOP_ITEM_INDEX_FOR_TUTORIAL = 1;
        private const string UI_LAYER_NAME = "UI";

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private Button skipTutorialButton;

        [SerializeField]
        private Text skipTutorialButtonText;

        [SerializeField]
        private Canvas shopCanvas;

        [SerializeField]
        private Canvas upgradeTowerButtonCanvas;

        [SerializeField]
        private Canvas startWaveButtonCanvas;

        [SerializeField]
        private Canvas resetCameraButtonCanvas;

        [SerializeField]
        private Canvas showGridButtonCanvas;

        [SerializeField]
        private Canvas speedChangeButtonCanvas;

        [SerializeField]
        private Canvas pauseButtonCanvas;

        [SerializeField]
        private Canvas healthCanvas;

        [SerializeField]
        private Canvas coinsBankCanvas;

        [SerializeField]
        private Canvas closeShopButtonCanvas;

        [SerializeField]
        private DefenseShopView defenseShopView;

        [SerializeField]
        private Button[] upgradeButtons;

        [SerializeField]
        private Button startWaveButton;

        [SerializeField]
        private Button resetCameraButton;

        // Step containers
        [SerializeField]
        private TutorialViewStepBase[] stepContainers;

        [SerializeField]
        private TutorialViewStepBase pauseTutoriallViewStep;

        // Objects for tutorial usage
        private LorretecCameraController lorretecCameraController;
        /// <summary>
        /// This is the second StandardLayer found under the main camera. Its layer mask is edited
        /// to turn UI hit testing on or off.
        /// </summary>
        private StandardLayer uiStandardLayer;
        private TutorialGrid tutorialGrid;

        /// <summary>
        /// Set by InitializeTutorial and cleared in OnDisable, so subscriptions happen once per
        /// activation and are removed on deactivation.
        /// </summary>
        private bool tutorialInitialized;

        /// <summary>
        /// Index i prepares step i+1. Each activator is called with true when its step is entered
        /// and with false when it is left.
        /// </summary>
        public Action<bool>[] tutorialStepsActivators;
        /// <summary>
        /// The 1-based number of the current step. It is 0 only between ShowTutorual and its first
        /// NextStep, and 13 once the last step finishes.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// The tower placed in step 9, read by steps 10 and 11.
        /// </summary>
        private GameObject tutorialTower;

        /// <summary>
        /// The tower's original callbacks, saved while step 10 wraps them and put back when step 10
        /// ends.
        /// </summary>
        private Action<int, GameObject> tutorialPlacementCompletedAction;
        private Action<DefensiveTower> tutorialTowerSelectedAction;

        private Action pauseMenuTutorialCloseAction;

        /// <summary>
        /// Runs whenever the object is deactivated, including through Exit. It undoes
        /// InitializeTutorial's subscriptions and restores UI input, and clearing the flag makes
        /// the next ShowTutorual subscribe again. Camera gestures are unsubscribed only while the
        /// camera controller and its handler still exist.
        /// </summary>
        private void OnDisable()
        {
            if (this.tutorialInitialized)
            {
                TouchManager.Instance.PointersRemoved -= this.PointersRemovedHandler;
                TouchManager.Instance.PointersReleased -= this.PointersReleasedHandler;
                TouchManager.Instance.PointersCancelled -= this.PointersCancelledHandler;

                if (this.lorretecCameraController != null && this.lorretecCameraController.TouchScriptHandler != null)
                {
                    this.lorretecCameraController.TouchScriptHandler.pressGesture.Pressed -= this.PressGestureHandler;
                    this.lorretecCameraController.TouchScriptHandler.releaseGesture.Released -= this.ReleaseGestureHandler;
                }

                this.ChangeUiInteraction(true);
                this.tutorialInitialized = false;
            }
        }

        /// <summary>
        /// Always restarts from step 1: currentStep is reset to 0, and NextStep raises it to 1,
        /// which activates stepContainers[0] and tutorialStepsActivators[0].
        /// </summary>
        public void ShowTutorual()
        {
            this.gameObject.SetActive(true);
            if (!this.tutorialInitialized)
            {
                this.InitializeTutorial();
            }

            this.currentStep = 0;
            this.NextStep();
        }

        /// <summary>
        /// Shows only the pause step: the skip button and every numbered step container are hidden.
        /// It does not call InitializeTutorial, so it subscribes no touch handlers of its own. It
        /// ends through OnSkipPauseTutorialButtonTapped.
        /// </summary>
        public void ShowPauseMenuTutorial(Action closeCallback)
        {
            this.gameObject.SetActive(true);
            this.pauseMenuTutorialCloseAction = closeCallback;

            this.pauseTutoriallViewStep.gameObject.SetActive(true);
            this.skipTutorialButton.gameObject.SetActive(false);

            for (int i = 0; i < this.stepContainers.Length; i++)
            {
                this.stepContainers[i].gameObject.SetActive(false);
            }

            this.pauseTutoriallViewStep.UpdateView(SORT_OREDER_FOR_OVERLAY_IMAGES);
            this.PreparePauseTutorial(true);
        }

        /// <summary>
        /// Gets the main camera's controller and the first TutorialGrid returned by
        /// Resources.FindObjectsOfTypeAll, which also returns inactive objects. It then hooks the
        /// background hide and show handlers to camera press and release gestures and to
        /// TouchManager pointer events.
        /// </summary>
        private void InitializeTutorial()
        {
            this.pauseTutoriallViewStep.gameObject.SetActive(false);
            this.lorretecCameraController = UnityEngine.Camera.main.GetComponent<LorretecCameraController>();
            this.tutorialGrid = Resources.FindObjectsOfTypeAll<TutorialGrid>()[0];

            this.lorretecCameraController.TouchScriptHandler.pressGesture.Pressed += this.PressGestureHandler;
            this.lorretecCameraController.TouchScriptHandler.releaseGesture.Released += this.ReleaseGestureHandler;

            TouchManager.Instance.PointersRemoved += this.PointersRemovedHandler;
            TouchManager.Instance.PointersReleased += this.PointersReleasedHandler;
            TouchManager.Instance.PointersCancelled += this.PointersCancelledHandler;

            this.uiStandardLayer = this.lorretecCameraController.GetComponentsInChildren<StandardLayer>()[1];
            // UpdateView pairs this array with stepContainers by index, so both arrays must list
            // the steps in the same order.
            this.tutorialStepsActivators = new Action<bool>[]
            {
                this.PrepareStep1,
                this.PrepareStep2,
                this.PrepareStep3,
                this.PrepareStep4,
                this.PrepareStep5,
                this.PrepareStep6,
                this.PrepareStep7,
                this.PrepareStep8,
                this.PrepareStep9,
                this.PrepareStep10,
                this.PrepareStep11,
                this.PrepareStep12
            };
            this.tutorialInitialized = true;
        }

        private void NextStep()
        {
            this.currentStep++;
            this.UpdateView();
        }

        /// <summary>
        /// Example, moving from step 2 to step 3: currentStep 3 gives activeStep 2, so
        /// stepContainers[2] is shown, activator[1](false) tears down step 2 and activator[2](true)
        /// sets up step 3. After step 12, activeStep is 12: activator[11](false) runs, no container
        /// matches when there are 12 of them, and Exit is called.
        /// </summary>
        private void UpdateView()
        {
            int activeStep = this.currentStep - 1;

            for (int i = 0; i < this.stepContainers.Length; i++)
            {
                bool active = i == activeStep;
                this.stepContainers[i].gameObject.SetActive(active);
                if (active)
                {
                    this.stepContainers[i].UpdateView(SORT_OREDER_FOR_OVERLAY_IMAGES);
                }
            }

            this.skipTutorialButtonText.text = ScriptLocalization.SKIP;
            // The skip button is hidden only on step 1.
            this.skipTutorialButton.gameObject.SetActive(!(this.currentStep == 1));

            // Step 1 has no previous step to tear down.
            if (activeStep != 0)
            {
                this.tutorialStepsActivators[activeStep - 1](false);
            }

            if (activeStep < this.tutorialStepsActivators.Length)
            {
                this.tutorialStepsActivators[activeStep](true);
            }
            else
            {
                this.Exit();
            }
        }

        /// <summary>
        /// Deactivating the object triggers OnDisable, which removes the touch subscriptions. UI
        /// hit testing is also re-enabled here.
        /// </summary>
        private void Exit()
        {
            gameObject.SetActive(false);
            this.ChangeUiInteraction(true);
        }

        private void ShowBackground()
        {
            this.backgroundImage.gameObject.SetActive(true);
        }

        private void HideBackground()
        {
            this.backgroundImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the background only once no pointers remain pressed, so lifting one finger of a
        /// pinch keeps it hidden.
        /// </summary>
        private void ShowBackgroundHandler()
        {
            if (TouchManager.Instance.PressedPointersCount == 0)
            {
                this.ShowBackground();
            }
        }

        /// <summary>
        /// Sets or clears the UI layer's bit in the touch layer mask. For example, if the UI layer
        /// number is 5, bit 32 is ORed in to enable UI hits or masked out to disable them. Does
        /// nothing before InitializeTutorial has found the layer.
        /// </summary>
        private void ChangeUiInteraction(bool enableUi)
        {
            if (this.uiStandardLayer != null)
            {
                int uiLayer = LayerMask.NameToLayer(UI_LAYER_NAME);

                if (enableUi)
                {
                    this.uiStandardLayer.LayerMask = this.uiStandardLayer.LayerMask | (1 << uiLayer);
                }
                else
                {
                    this.uiStandardLayer.LayerMask = this.uiStandardLayer.LayerMask & ~(1 << uiLayer);
                }
            }
        }

        /// <summary>
        /// Raises the shop, coin counter and close button in that order (21, 22, 23). While shown,
        /// it disables the close button's raycaster so the button cannot be tapped. Sorting orders
        /// are set even when hiding but have no effect once overrideSorting is off. The scroll is
        /// reset to the top (value 1) on every call.
        /// </summary>
        private void PrepareShop(bool show)
        {
            this.shopCanvas.overrideSorting = show;
            this.closeShopButtonCanvas.overrideSorting = show;
            this.coinsBankCanvas.overrideSorting = show;
            this.closeShopButtonCanvas.GetComponent<GraphicRaycaster>().enabled = !show;

            this.shopCanvas.sortingOrder = BASE_SORT_OREDER;
            this.coinsBankCanvas.sortingOrder = BASE_SORT_OREDER + 1;
            this.closeShopButtonCanvas.sortingOrder = BASE_SORT_OREDER + 2;

            this.defenseShopView.scrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Shared by steps 2 to 4. The first transform event of the watched gesture advances the
        /// tutorial, and leaving the step unsubscribes, so continued dragging does not skip further
        /// steps.
        /// </summary>
        private void StepsCameraMovementTransformedGestureHandler(object sender, EventArgs e)
        {
            this.NextStep();
        }

        #region  Steps

        /// <summary>
        /// Step 1 leaves UI input enabled on both entering and leaving.
        /// </summary>
        private void PrepareStep1(bool show)
        {
            this.ChangeUiInteraction(true);
        }

        /// <summary>
        /// Steps 2 to 4 turn UI input off while active, so only the camera gesture being taught
        /// (move, scale or rotate) can advance the step.
        /// </summary>
        private void PrepareStep2(bool show)
        {
            this.ChangeUiInteraction(!show);
            if (show)
            {
                this.lorretecCameraController.TouchScriptHandler.moveGesture.Transformed += this.StepsCameraMovementTransformedGestureHandler;
            }
            else
            {
                this.lorretecCameraController.TouchScriptHandler.moveGesture.Transformed -= this.StepsCameraMovementTransformedGestureHandler;
            }
        }

        private void PrepareStep3(bool show)
        {
            this.ChangeUiInteraction(!show);
            if (show)
            {
                this.lorretecCameraController.TouchScriptHandler.scaleGesture.Transformed += this.StepsCameraMovementTransformedGestureHandler;
            }
            else
            {
                this.lorretecCameraController.TouchScriptHandler.scaleGesture.Transformed -= this.StepsCameraMovementTransformedGestureHandler;
            }
        }

        private void PrepareStep4(bool show)
        {
            this.ChangeUiInteraction(!show);
            if (show)
            {
                this.lorretecCameraController.TouchScriptHandler.rotateGesture.Transformed += this.StepsCameraMovementTransformedGestureHandler;
            }
            else
            {
                this.lorretecCameraController.TouchScriptHandler.rotateGesture.Transformed -= this.StepsCameraMovementTransformedGestureHandler;
            }
        }

        /// <summary>
        /// Raises the reset camera button above the background, and tapping it advances.
        /// AddListener adds to the button's other listeners rather than replacing them.
        /// </summary>
        private void PrepareStep5(bool show)
        {
            this.ChangeUiInteraction(show);
            this.resetCameraButtonCanvas.overrideSorting = show;

            if (show)
            {
                this.resetCameraButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.resetCameraButton.onClick.AddListener(this.ListenerStep5Callback);
            }
            else
            {
                this.resetCameraButton.onClick.RemoveListener(this.ListenerStep5Callback);
            }
        }

        private void ListenerStep5Callback()
        {
            this.NextStep();
        }

        /// <summary>
        /// PrepareShop resets the scroll position before the listener is added, so only a scroll by
        /// the user can advance this step.
        /// </summary>
        private void PrepareStep6(bool show)
        {
            this.ChangeUiInteraction(show);
            this.PrepareShop(show);

            if (show)
            {
                this.defenseShopView.SetupCustomCallbacks(null, null, null);
                this.defenseShopView.scrollRect.onValueChanged.AddListener(this.ListenerStep6Event);
            }
            else
            {
                this.defenseShopView.SetupDefaultCallbacks();
                this.defenseShopView.scrollRect.onValueChanged.RemoveListener(this.ListenerStep6Event);
            }
        }

        /// <summary>
        /// Removes itself on the first change so that further scrolling queues no more advances,
        /// then advances after a 1.5 delay through CallbackAfterDelay.
        /// </summary>
        private void ListenerStep6Event(Vector2 value)
        {
            this.defenseShopView.scrollRect.onValueChanged.RemoveListener(this.ListenerStep6Event);
            this.CallbackAfterDelay(this.NextStep, 1.5f);
        }

        /// <summary>
        /// Steps 7 and 8 lock scrolling and ignore taps on every shop item except
        /// SHOP_ITEM_INDEX_FOR_TUTORIAL. A tap on that item is forwarded to the shop's own purchase
        /// action and then advances, so two taps on the same item cover both steps.
        /// </summary>
        private void PrepareStep7(bool show)
        {
            this.ChangeUiInteraction(show);
            this.PrepareShop(show);

            if (show)
            {
                this.defenseShopView.SetupCustomCallbacks(
                    (int index) =>
                    {
                        if (index == SHOP_ITEM_INDEX_FOR_TUTORIAL)
                        {
                            this.defenseShopView.itemPurchaseAction(index);
                            this.NextStep();
                        }
                    },
                    null,
                    null);

                this.defenseShopView.scrollRect.vertical = false;
            }
            else
            {
                this.defenseShopView.SetupDefaultCallbacks();
                this.defenseShopView.scrollRect.vertical = true;
            }
        }

        private void PrepareStep8(bool show)
        {
            this.ChangeUiInteraction(show);
            this.PrepareShop(show);

            if (show)
            {
                this.defenseShopView.SetupCustomCallbacks(
                    (int index) =>
                    {
                        if (index == SHOP_ITEM_INDEX_FOR_TUTORIAL)
                        {
                            this.defenseShopView.itemPurchaseAction(index);
                            this.NextStep();
                        }
                    },
                    null,
                    null);

                this.defenseShopView.scrollRect.vertical = false;
            }
            else
            {
                this.defenseShopView.SetupDefaultCallbacks();
                this.defenseShopView.scrollRect.vertical = true;
            }
        }

        /// <summary>
        /// Returns the camera to its initial position, restricts the grid to its first position and
        /// wraps the tutorial item's installer callbacks. The background hides while the item is
        /// being placed and returns on completion or abort.
        /// </summary>
        private void PrepareStep9(bool show)
        {
            this.ChangeUiInteraction(show);
            this.PrepareShop(show);

            if (show)
            {
                // Shop + place item
                this.lorretecCameraController.MoveToInitialPosition();
                this.tutorialGrid.DisableAll();
                this.tutorialGrid.EnableFirstPosition();
                this.defenseShopView.SetupCustomCallbacks(null, null, null);
                this.defenseShopView.scrollRect.vertical = false;
                ShopItemInstaller installer = this.defenseShopView.defenseShopItemViews[SHOP_ITEM_INDEX_FOR_TUTORIAL].shopItemInstaller;
                installer.placementStartedAction = (int index) =>
                {
                    this.HideBackground();
                    this.defenseShopView.placementStartedAction(index);
                };
                installer.placementCompletedAction = (int index, GameObject go) =>
                {
                    this.defenseShopView.placementCompletedAction(index, go);
                    // tutorialTower must be set before NextStep, because entering step 10 reads it
                    // immediately.
                    this.tutorialTower = go;
                    this.NextStep();
                    this.ShowBackground();
                };
                installer.placementAbortedAction = (int index) =>
                {
                    this.ShowBackground();
                    this.defenseShopView.placementAbortedAction(index);
                };
            }
            else
            {
                this.tutorialGrid.EnableAll();
                this.defenseShopView.SetupDefaultCallbacks();
                this.defenseShopView.scrollRect.vertical = true;
            }
        }

        /// <summary>
        /// UI input is off, so the player can only select the placed tower and move it to the
        /// grid's second position. The tower's selection and mover callbacks are saved and wrapped,
        /// then put back when the step ends, and releaseAction is cleared at that point.
        /// </summary>
        private void PrepareStep10(bool show)
        {
            this.ChangeUiInteraction(!show);

            if (show)
            {
                // Select turret + move
                this.lorretecCameraController.MoveToInitialPosition();
                this.tutorialGrid.DisableAll();
                this.tutorialGrid.EnableSecondPosition();
                DefensiveTowerHandlers defenseTowerHandler = this.tutorialTower.GetComponent<DefensiveTowerHandlers>();
                this.tutorialTowerSelectedAction = defenseTowerHandler.towerSelectedAction;
                defenseTowerHandler.towerSelectedAction = (tower) =>
                {
                    this.HideBackground();
                    this.tutorialTowerSelectedAction(tower);
                };
                defenseTowerHandler.releaseAction = () =>
                {
                    this.ShowBackground();
                };
                TowerMover towerMover = defenseTowerHandler.GetTowerMover();

                // Saved before it is replaced, so the wrapper below calls the original callback
                // rather than itself.
                this.tutorialPlacementCompletedAction = towerMover.placementCompletedAction;
                towerMover.placementCompletedAction = (int index, GameObject go) =>
                {
                    this.tutorialPlacementCompletedAction(index, go);
                    this.NextStep();
                    this.ShowBackground();
                };
            }
            else
            {
                this.tutorialGrid.EnableAll();
                DefensiveTowerHandlers defenseTowerHandler = this.tutorialTower.GetComponent<DefensiveTowerHandlers>();
                TowerMover towerMover = defenseTowerHandler.GetTowerMover();
                defenseTowerHandler.towerSelectedAction = this.tutorialTowerSelectedAction;
                defenseTowerHandler.releaseAction = null;
                towerMover.placementCompletedAction = this.tutorialPlacementCompletedAction;
            }
        }

        /// <summary>
        /// Any upgrade button advances. Step 10's teardown runs first in UpdateView, so
        /// towerSelectedAction is the restored original here, and calling it selects the tutorial
        /// tower so the upgrade menu has a target.
        /// </summary>
        private void PrepareStep11(bool show)
        {
            this.ChangeUiInteraction(show);
            this.upgradeTowerButtonCanvas.overrideSorting = show;
            if (show)
            {
                // Upgrade turret
                this.lorretecCameraController.MoveToInitialPosition();
                this.upgradeTowerButtonCanvas.sortingOrder = BASE_SORT_OREDER;

                for (int i = 0; i < this.upgradeButtons.Length; i++)
                {
                    this.upgradeButtons[i].onClick.AddListener(this.ListenerStep11Callback);
                }

                DefensiveTowerHandlers defenseTowerHandler = this.tutorialTower.GetComponent<DefensiveTowerHandlers>();
                DefensiveTower defenseTower = this.tutorialTower.GetComponent<DefensiveTower>();
                defenseTowerHandler.towerSelectedAction(defenseTower);
            }
            else
            {
                for (int i = 0; i < this.upgradeButtons.Length; i++)
                {
                    this.upgradeButtons[i].onClick.RemoveListener(this.ListenerStep11Callback);
                }
            }
        }

        private void ListenerStep11Callback()
        {
            this.NextStep();
        }

        /// <summary>
        /// Raises the health, coins, start wave and speed controls together at one sorting order.
        /// Tapping start wave moves to step 13, which makes UpdateView call Exit. The camera is
        /// reset both when the step is entered and when it is left.
        /// </summary>
        private void PrepareStep12(bool show)
        {
            this.lorretecCameraController.MoveToInitialPosition();
            this.ChangeUiInteraction(show);

            this.healthCanvas.overrideSorting = show;
            this.coinsBankCanvas.overrideSorting = show;
            this.startWaveButtonCanvas.overrideSorting = show;
            this.speedChangeButtonCanvas.overrideSorting = show;

            if (show)
            {
                this.healthCanvas.sortingOrder = BASE_SORT_OREDER;
                this.coinsBankCanvas.sortingOrder = BASE_SORT_OREDER;
                this.startWaveButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.speedChangeButtonCanvas.sortingOrder = BASE_SORT_OREDER;

                this.startWaveButton.onClick.AddListener(this.ListenerStep12Callback);
            }
            else
            {
                this.startWaveButton.onClick.RemoveListener(this.ListenerStep12Callback);
            }
        }

        private void ListenerStep12Callback()
        {
            this.NextStep();
        }

        #endregion

        #region Pause tutorial

        /// <summary>
        /// Raises the shop and the remaining HUD controls for the pause tutorial. With show false,
        /// every overrideSorting is turned off and the earlier orders are left unused.
        /// </summary>
        private void PreparePauseTutorial(bool show)
        {
            this.PrepareShop(show);
            this.healthCanvas.overrideSorting = show;
            this.startWaveButtonCanvas.overrideSorting = show;
            this.speedChangeButtonCanvas.overrideSorting = show;
            this.pauseButtonCanvas.overrideSorting = show;
            this.resetCameraButtonCanvas.overrideSorting = show;
            this.showGridButtonCanvas.overrideSorting = show;

            if (show)
            {
                this.healthCanvas.sortingOrder = BASE_SORT_OREDER;
                this.startWaveButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.speedChangeButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.pauseButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.resetCameraButtonCanvas.sortingOrder = BASE_SORT_OREDER;
                this.showGridButtonCanvas.sortingOrder = BASE_SORT_OREDER;
            }
        }

        #endregion

        #region Gestures callbacks

        /// <summary>
        /// Any press on the camera hides the background so the scene stays visible while it is
        /// being touched.
        /// </summary>
        private void PressGestureHandler(object sender, System.EventArgs e)
        {
            this.HideBackground();
        }

        private void ReleaseGestureHandler(object sender, System.EventArgs e)
        {
            this.ShowBackgroundHandler();
        }

        /// <summary>
        /// Pointer removal, release and cancellation all restore the background, but only when no
        /// pointers remain pressed.
        /// </summary>
        private void PointersRemovedHandler(object sender, System.EventArgs e)
        {
            this.ShowBackgroundHandler();
        }

        private void PointersReleasedHandler(object sender, System.EventArgs e)
        {
            this.ShowBackgroundHandler();
        }

        private void PointersCancelledHandler(object sender, System.EventArgs e)
        {
            this.ShowBackgroundHandler();
        }

        #endregion

        #region Tutorial skip callbacks

        /// <summary>
        /// Lowers the highlighted canvases and exits before running the close callback, so the
        /// callback sees the tutorial already closed.
        /// </summary>
        public void OnSkipPauseTutorialButtonTapped()
        {
            this.PreparePauseTutorial(false);
            this.Exit();

            if (this.pauseMenuTutorialCloseAction != null)
            {
                this.pauseMenuTutorialCloseAction();
            }
        }

        /// <summary>
        /// Tears down only the current step, and later activators never run. The skip button is
        /// hidden on step 1, so currentStep is at least 2 when this is tapped from the UI.
        /// </summary>
        public void OnSkipButtonTapped()
        {
            this.tutorialStepsActivators[this.currentStep - 1](false);
            this.Exit();
        }

        /// <summary>
        /// Advances one step with the same teardown and setup that the automatic triggers use.
        /// </summary>
        public void OnNextButtonTapped()
        {
            this.NextStep();
        }

        #endregion
    }
}
