/*
 * Runs the main menu's camera-driven navigation between areas of a room. Initialize registers tap
 * handlers on the room objects, then either plays the intro camera path or jumps straight to its
 * end. Both routes finish in SetFullRoomFocus, which shows the consent popup first (if needed) and
 * then the daily reward popup. Each tap handler opens its menu and flies the camera along a
 * scenario path; when the camera arrives, it shows a back button whose handler runs that path in
 * reverse through BackToFullRoom. Every State assignment logs the screen and switches the room's
 * tappable objects on or off.
 */
using System;
using UnityEngine;
using LORRETEC.Ui.Controllers.Menu;
using LORRETEC.Game.Model;
using LORRETEC.Core.Managers;
using LORRETEC.Ui.Controllers.Game;

namespace LORRETEC.Game.MainMenu
{
	public class MainMenuLevelController : MonoBehaviour
    {
        #region Properties
        /// <summary>
        /// The setter logs analytics on every assignment, even when the value is unchanged. Tap
        /// handlers set State right after starting a camera move, so the room's tappable objects
        /// are hidden while the camera is still travelling.
        /// </summary>
        public MainMenuStatesType State
        {
            get { return _state; }
            set
            {
                _state = value;
				LogNavigationToAnalitics(_state);
                UpdateTappableObjects();
            }
        }

		/// <summary>
		/// Delay passed to CallbackAfterDelay before the intro camera path starts moving.
		/// </summary>
		float INITIAL_SCENRARIO_DELAY = 2;
		/// <summary>
		/// Animator bool parameter shared by the room animator and the inventory animator; it must
		/// match the parameter name in both animator controllers.
		/// </summary>
		const string K_SHOW_ICONS = "show_icons";

		/// <summary>
		/// These are read from GameManager.Instance on every access instead of being cached in
		/// fields.
		/// </summary>
		DataManager DataManager { get { return GameManager.Instance.DataManager; } }
		AnalyticsManager AnalyticsManager { get { return GameManager.Instance.AnalyticsManager; } }
		NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
		TimeManager TimeManager { get { return GameManager.Instance.TimeManager; } }
		AchievementsManager AchievementsManager { get { return GameManager.Instance.AchievementsManager; } }
		SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }
        #endregion


        #region Public Methods
        /// <summary>
        /// Must run before any tap or popup, because every handler uses the fields assigned here.
        /// The fields are assigned before State is set, because the State setter calls
        /// UpdateTappableObjects, which reads mainMenuSettings.
        /// </summary>
        public void Initialize(MainMenuViewController view, MainMenuCameraController camera, SettingsBlueprintMenuController blueprintMenuController, NotificationMenuController notificationMenuController, PlayerStatsChalkBoard playerStatsChalkBoard, LevelSelection levelSelection, ModeSelectionBook modeSelection, MainMenuSceneSettings mainMenuSettings)
		{
			this.view = view;
			this.mainCamera = camera;
			this.levelSelection = levelSelection;
            this.modeSelection = modeSelection;
			this.mainMenuSettings = mainMenuSettings;
            this.blueprintMenuController = blueprintMenuController;
            this.notificationMenuController = notificationMenuController;
            this.playerStatsChalkBoard = playerStatsChalkBoard;

            mainMenuSettings.levelsCollectionTappableObject.SetTapHandler(LevelsCollectionTapped);
            mainMenuSettings.playerStatsTappableObject.SetTapHandler(PlayerStatsTapped);
            mainMenuSettings.settingsTappableObject.SetTapHandler(SettingsTapped);
            mainMenuSettings.filingCabinetTappableObject.SetTapHandler(FilingCabinetTapped);
            mainMenuSettings.inventoryTappableObject.SetTapHandler(InventoryTapped);
            mainMenuSettings.notificationTappableObject.SetTapHandler(NotificationTapped);
            // Chalkboard buttons stay disabled until the player stats camera move completes.
            playerStatsChalkBoard.UpdateButtons(false);

            // The flag lives in session data and is set as soon as the intro starts, so the intro
            // plays once per session. Later visits to the menu start at the path's end point
            // instead.
            if (!DataManager.PlayerSessionData.initialMainMenuAnimationPlayed)
            {
                PlayInitialMainMenuAnimation();
            }
            else
            {
                PutCameraToInitialPlace();
            }
            // This runs right after the camera starts, so on the intro route the room objects
            // become tappable while the camera is still moving.
            State = MainMenuStatesType.FullRoom;
		}

		/// <summary>
		/// Game time stays paused while the modal is open and resumes before callback is invoked.
		/// callback is called without a null check, so callers must pass one.
		/// </summary>
		public void ShowGDPRCompliancePopup(Action callback)
		{
            Pause(true);
			var item = NavigationManager.Navigate(GDPRComplianceViewController.ResourcePath, Core.Models.NavigationType.Modal);
			var viewController = item.gameObject.GetComponent<GDPRComplianceViewController>();
			viewController.SetControllerData(item, ()=>
				{
					Pause(false);
					callback();
				});
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// reversed is forced to false because BackToFullRoom sets it to true on the same path
		/// objects. The camera tracks scenario.focus during the move; on arrival it releases the
		/// target and applies the scenario's limits. The swoosh plays at once, not on arrival.
		/// </summary>
		void ApplyScenario (CameraScenario scenario, Action callback)
		{
			scenario.path.reversed = false;
			mainCamera.SetTarget (scenario.focus, true);
			mainCamera.MovementEffect (true);
			mainMenuSettings.cameraMover.StartPath (scenario.path, ()=>
				{
					mainCamera.MovementEffect(false);
					mainCamera.SetTarget(null, true);
					mainCamera.SetLimits(scenario.limits);
					if(callback!=null)
						callback();
				});
			SoundManager.PlayUISound(mainMenuSettings.swooshSfx);
		}

		/// <summary>
		/// Tappable objects and icon animations are active only in FullRoom. Every other state
		/// hides them.
		/// </summary>
		void UpdateTappableObjects ()
		{
			bool isActive = _state == MainMenuStatesType.FullRoom;
			mainMenuSettings.levelsCollectionTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.playerStatsTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.settingsTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.filingCabinetTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.inventoryTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.notificationTappableObject.gameObject.SetActive (isActive);
			mainMenuSettings.roomAnimator.SetBool (K_SHOW_ICONS, isActive);
			mainMenuSettings.inventoryAndZombieInfoAnimator.SetBool (K_SHOW_ICONS, isActive);
		}

		/// <summary>
		/// The popup is skipped when State has already left FullRoom, for example if the player
		/// tapped another object before the camera settled. On close, time resumes and the
		/// chalkboard and level selection are redrawn.
		/// </summary>
		void CheckDailyReward ()
		{
			if(!DataManager.PlayerData.dailyRewardBonusReceived && _state == MainMenuStatesType.FullRoom)
		    {
                Pause(true);
                var item = NavigationManager.Navigate(DailyRewardViewController.ResourcePath, Core.Models.NavigationType.Modal);
                var viewController = item.gameObject.GetComponent<DailyRewardViewController>();
                viewController.SetControllerData(item, () =>
                    {
                        Pause(false);
                        playerStatsChalkBoard.UpdateView();
						levelSelection.UpdateView();
                    });
            }				
        }

		/// <summary>
		/// Reversing the path makes the mover travel back toward the room; ApplyScenario resets the
		/// flag the next time. State becomes FullRoom immediately, so the room objects reappear
		/// during the return flight. On arrival, SetFullRoomFocus runs the consent and daily reward
		/// checks again, so the reward popup can appear after any return while the reward is still
		/// unclaimed.
		/// </summary>
		void BackToFullRoom (UnitsPath backPath)
		{
            view.HideBackButton ();
            playerStatsChalkBoard.UpdateButtons(false);
			backPath.reversed = true;
			mainCamera.SetTarget (mainMenuSettings.fullRoomViewFocus, true);
			mainCamera.MovementEffect (true);
			mainMenuSettings.cameraMover.StartPath (backPath, ()=>
				{
					mainCamera.MovementEffect(false);					
					SetFullRoomFocus();
				});
            State = MainMenuStatesType.FullRoom;
            SoundManager.PlayUISound(mainMenuSettings.swooshSfx);
        }

		void PlayInitialMainMenuAnimation ()
		{
			// The camera starts at the beginning of the intro path and looks at the intro focus
			// during the delay.
			mainMenuSettings.cameraMover.TeleportToTheStartPoint (mainMenuSettings.initialScenario.path);
			mainCamera.SetTarget (mainMenuSettings.initialAnimationFocus);
			this.CallbackAfterDelay(()=>
				{
					ApplyScenario (mainMenuSettings.initialScenario, ()=>
                            { 
                                SetFullRoomFocus();
                            });
				}, INITIAL_SCENRARIO_DELAY);
			// Set immediately rather than after the delay, so the intro is not replayed even if
			// the menu is reloaded before the path finishes.
			DataManager.PlayerSessionData.initialMainMenuAnimationPlayed = true;
		}

        /// <summary>
        /// Used when the intro has already played: the camera is placed at the intro path's end
        /// point, which is the full-room position.
        /// </summary>
        void PutCameraToInitialPlace()
        {
            mainMenuSettings.cameraMover.TeleportToTheEndPoint(mainMenuSettings.initialScenario.path);
            mainCamera.SetTarget(mainMenuSettings.fullRoomViewFocus);
            SetFullRoomFocus();
        }

        /// <summary>
        /// The camera eases to the full-room focus. Only in the completion callback does it release
        /// the target, straighten its z rotation and apply the intro scenario's limits. The popups
        /// chain one after the other (consent, then daily reward via the callback), so they never
        /// open together.
        /// </summary>
        void SetFullRoomFocus()
        {
            mainCamera.SetTarget(mainMenuSettings.fullRoomViewFocus, true, () =>
                {
                    mainCamera.SetTarget(null, true);
                    mainCamera.ResetZRotation();
                    mainCamera.SetLimits(mainMenuSettings.initialScenario.limits);
                    if(IsItNeededToShowGDPRCompliancePopup())
                    {
                    	ShowGDPRCompliancePopup( CheckDailyReward);
                    }
                    else
                    {
                        CheckDailyReward();
                    }
                });
        }

        void Pause(bool pause)
        {
            // true maps to Paused and false to Normal.
            TimeManager.SetTimeStatus(pause ? Core.Models.GameTimeType.Paused : Core.Models.GameTimeType.Normal);
        }

        bool IsItNeededToShowGDPRCompliancePopup()
        {
            return !DataManager.PlayerData.gdprCompliancePopupWasShown;
        }

		/// <summary>
		/// A state without a case here logs nothing.
		/// </summary>
		void LogNavigationToAnalitics(MainMenuStatesType status)
		{
			switch (status)
			{
				case MainMenuStatesType.FilingCabinet:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.FilingCabinet);
					break;
				case MainMenuStatesType.FullRoom:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.FullRoom);
					break;
				case MainMenuStatesType.LevelSelection:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.LevelSelection);
					break;
				case MainMenuStatesType.PlayerStats:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.PlayerStats);
					break;
				case MainMenuStatesType.Settings:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.Settings);
					break;
				case MainMenuStatesType.Inventory:
					AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.Inventory);
					break;
                case MainMenuStatesType.Notifications:
                    AnalyticsManager.LogScreen(AnalyticsManager.MainMenuScreen.Notifications);
                    break;
            }
		}

        /// <summary>
        /// Reached only from the mode book callbacks; State stays LevelSelection as set by
        /// LevelsCollectionTapped. The back button here uses levelSelectBackPath, not the
        /// scenario's own path, to return to the room.
        /// </summary>
        void MoveToLevelSelection()
        {
            modeSelection.Close();
            SoundManager.PlayUISound(mainMenuSettings.moveToLevelsSfx);
            levelSelection.UpdateView();
            ApplyScenario(mainMenuSettings.levelSelectScenario, () =>
                {
                    levelSelection.SetSelection(true);
                    view.ShowBackButton(() =>
                    {
                        levelSelection.SetSelection(false);
                        BackToFullRoom(mainMenuSettings.levelSelectBackPath);
                    });
                });
        }
		#endregion

		#region Navigation
		void LevelsCollectionTapped ()
		{
            // The first callback selects Survival and the second selects Campaign; both continue
            // into MoveToLevelSelection.
            modeSelection.Open(() =>
                {
                    levelSelection.SetMode(Core.Models.GameModeType.Survival);
                    MoveToLevelSelection();
                },
                () =>
                {
                    levelSelection.SetMode(Core.Models.GameModeType.Campaign);
                    MoveToLevelSelection();
                    
                });

            SoundManager.PlayUISound(mainMenuSettings.moveToSettingsSfx);
            ApplyScenario (mainMenuSettings.modeScenario, ()=>
                {
                    view.ShowBackButton (()=>
                        {
                            modeSelection.Close();
                            BackToFullRoom(mainMenuSettings.modeScenario.path);
                        });
                });
			// State is LevelSelection while the mode book is still showing, so analytics records
			// level selection before a mode is picked.
			State = MainMenuStatesType.LevelSelection;			
		}

		void PlayerStatsTapped ()
		{
            SoundManager.PlayUISound(mainMenuSettings.moveToStatsSfx);
            ApplyScenario (mainMenuSettings.playerStatsScenario, ()=>
				{
					view.ShowBackButton (()=>
						{
							BackToFullRoom(mainMenuSettings.playerStatsScenario.path);
						});
                    // Buttons are enabled only after the camera arrives; BackToFullRoom disables
                    // them again.
                    playerStatsChalkBoard.UpdateButtons(true);
                });
			State = MainMenuStatesType.PlayerStats;
		}

		void SettingsTapped ()
		{
            // The blueprint menu opens before the camera starts moving. The same sound plays on
            // the way in and on the way back.
            blueprintMenuController.Open();
			SoundManager.PlayUISound(mainMenuSettings.moveToSettingsSfx);

            ApplyScenario (mainMenuSettings.settingsScenario, ()=>
				{
					view.ShowBackButton (()=>
						{
                            SoundManager.PlayUISound(mainMenuSettings.moveToSettingsSfx);
                            blueprintMenuController.Close();
							BackToFullRoom(mainMenuSettings.settingsScenario.path);
						});
                });
			State = MainMenuStatesType.Settings;
		}


		void FilingCabinetTapped ()
		{
            mainMenuSettings.creditsFolderMenu.Open();
			SoundManager.PlayUISound(mainMenuSettings.moveToCreditsSfx);
			
			ApplyScenario (mainMenuSettings.filingCabinetScenario, ()=>
				{
                    // Reported to the achievements manager every time the camera reaches the
                    // cabinet, not just the first time.
                    AchievementsManager.CreditTapped();
                    view.ShowBackButton (()=>
						{
                            mainMenuSettings.creditsFolderMenu.Close();
							BackToFullRoom(mainMenuSettings.filingCabinetScenario.path);
						});
                });
            
			State = MainMenuStatesType.FilingCabinet;
		}

		/// <summary>
		/// No camera path is used here: the camera re-centres on the full-room focus and then opens
		/// the backpack modal. Unlike the consent and reward popups, game time is not paused. The
		/// close callback returns State to FullRoom, which re-enables the room objects.
		/// </summary>
		void InventoryTapped ()
		{			
			State = MainMenuStatesType.Inventory;
			SoundManager.PlayUISound(mainMenuSettings.openBackPackSfx);

			
			mainCamera.SetTarget (mainMenuSettings.fullRoomViewFocus, true, ()=>
				{
		            var item = NavigationManager.Navigate(PlayerBackpackViewController.ResourcePath, Core.Models.NavigationType.Modal);
		            var viewController = item.gameObject.GetComponent<PlayerBackpackViewController>();					
					viewController.SetControllerData(item, null, null, () =>
		            {							
		                State = MainMenuStatesType.FullRoom;
						mainCamera.SetTarget(null, true);
		            }, 0);
				});
		}

        /// <summary>
        /// Opening plays no sound, unlike the other areas.
        /// </summary>
        void NotificationTapped()
        {
            notificationMenuController.Open();

            ApplyScenario(mainMenuSettings.notificationScenario, () =>
                {
                    // After the path ends, the camera straightens its z rotation and eases to the
                    // scenario focus. Only then does it apply the notification limits.
                    mainCamera.ResetZRotation();

                    mainCamera.SetTarget(mainMenuSettings.notificationScenario.focus, true, () =>
                    {
                        mainCamera.SetTarget(null, true);
                        mainCamera.SetLimits(mainMenuSettings.notificationScenario.limits);
                    });

                    view.ShowBackButton(() =>
                    {
                        notificationMenuController.Close();
                        SoundManager.PlayUISound(mainMenuSettings.moveToSettingsSfx);
                        BackToFullRoom(mainMenuSettings.notificationScenario.path);
                    });
                });
            State = MainMenuStatesType.Notifications;
        }
        #endregion

        #region Veriables
        /// <summary>
        /// Assigned only in Initialize; null before it runs.
        /// </summary>
        MainMenuViewController view;
		MainMenuCameraController mainCamera;
        SettingsBlueprintMenuController blueprintMenuController;
        NotificationMenuController notificationMenuController;
        PlayerStatsChalkBoard playerStatsChalkBoard;
        LevelSelection levelSelection;
        ModeSelectionBook modeSelection;
        MainMenuSceneSettings mainMenuSettings;
		/// <summary>
		/// The initial value is set on the field directly, which bypasses the setter. No log is
		/// written until Initialize assigns State.
		/// </summary>
		MainMenuStatesType _state = MainMenuStatesType.FullRoom;		
		#endregion
	}
}
