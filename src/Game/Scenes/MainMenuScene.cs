/*
 * Starts the main menu once GameManager is ready. It starts the music and ambience and initializes
 * achievements. It then adds MainMenuLevelController, opens the main menu view as the navigation
 * root, and wires the controller, level selection, stats board and the settings and notification
 * menus to that view and to the main camera's controller. One shared refresh action lets the
 * notification and settings menus redraw the stats board and level selection after they change
 * progress.
 */
using System.Collections;
using UnityEngine;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Game.MainMenu;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Menu;

namespace LORRETEC.Game.Scenes
{
    public class MainMenuScene : MonoBehaviour
    {
        public AudioClip mainMenuMusic;
        public AudioClip mainMenuAmbience;

        public PlayerStatsChalkBoard playerStatsChalkBoard;
        public SettingsBlueprintMenuController settingsBlueprintMenuController;
        public NotificationMenuController notificationMenuController;
        public LevelSelection levelSelection;
        public ModeSelectionBook modeSelection;
        public MainMenuSceneSettings settings;

        NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        bool IsReady { get { return GameManager.Instance.IsReady; } }
        AchievementsManager AchievementsManager { get { return GameManager.Instance.AchievementsManager; } }
        SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }

        void Start()
        {
            StartCoroutine(Initialize());
        }

        IEnumerator Initialize()
        {
            while (!IsReady)
            {
                yield return null;
            }

            SoundManager.PlayMusic(mainMenuMusic);
            SoundManager.PlayAmbience(mainMenuAmbience);

            AchievementsManager.Initialize();

            MainMenuLevelController levelController = gameObject.AddComponent<MainMenuLevelController>();
            NavigationItem viewNavigationItem = NavigationManager.Navigate(MainMenuViewController.ResourcePath, NavigationType.Root);
            MainMenuViewController view = viewNavigationItem.gameObject.GetComponent<MainMenuViewController>();
            // Camera.main must exist and carry MainMenuCameraController, or the level controller
            // and level selection receive null.
            MainMenuCameraController cameraController = UnityEngine.Camera.main.GetComponent<MainMenuCameraController>();
            view.SetControllerData(viewNavigationItem);
            levelController.Initialize(view, cameraController, settingsBlueprintMenuController, notificationMenuController, playerStatsChalkBoard, levelSelection, modeSelection, settings);
            levelSelection.Initialize(view, cameraController);

            // Draws the board and level list once before any menu can trigger the refresh action;
            // selection then starts turned off.
            playerStatsChalkBoard.UpdateView();
            levelSelection.UpdateView();
            levelSelection.SetSelection(false);

            // One action is shared by both menus, so each refresh redraws the same two views in
            // the same order.
            System.Action updateProgressAction = () =>
            {
                playerStatsChalkBoard.UpdateView();
                levelSelection.UpdateView();
            };

            notificationMenuController.Initialize(updateProgressAction);

            settingsBlueprintMenuController.Initialize(updateProgressAction, () => {
                // The settings menu's second callback opens the GDPR popup through the level
                // controller, with an empty completion action.
                levelController.ShowGDPRCompliancePopup(() => {});
            });
        }
    }
}
