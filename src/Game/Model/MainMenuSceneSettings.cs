/*
 * Holds scene references for the main menu, assigned in the inspector. They include the camera
 * path mover, animators, credits menu and focus points, one CameraScenario per menu destination,
 * the tappable objects in the room and the sound clips for camera moves. The class holds no logic
 * of its own.
 */
using UnityEngine;
using LORRETEC.Game.MainMenu;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class MainMenuSceneSettings
    {
        [Header("Main")]
        public CameraPathMover cameraMover;
        public Animator roomAnimator;
        public Animator inventoryAndZombieInfoAnimator;
        public CreditsFolderMenu creditsFolderMenu; 
        public Transform fullRoomViewFocus;
        public Transform initialAnimationFocus;

        [Header("Scenarios")]
        public CameraScenario initialScenario;
        public CameraScenario levelSelectScenario;
        /// <summary>
        /// Unlike the scenarios around it this is a bare path, with no focus transform or limits of
        /// its own.
        /// </summary>
        public UnitsPath levelSelectBackPath;
        public CameraScenario modeScenario;
        public CameraScenario playerStatsScenario;
        public CameraScenario settingsScenario;
        public CameraScenario filingCabinetScenario;
        public CameraScenario notificationScenario;

        [Header("TappableObjects")]
        public TappableObject levelsCollectionTappableObject;
        public TappableObject playerStatsTappableObject;
        public TappableObject settingsTappableObject;
        public TappableObject filingCabinetTappableObject;
        public TappableObject inventoryTappableObject;
        public TappableObject notificationTappableObject;

        [Header("Sound")]
        public AudioClip moveToCreditsSfx;
        public AudioClip moveToSettingsSfx;
        public AudioClip moveToLevelsSfx;
        public AudioClip moveToStatsSfx;
        public AudioClip swooshSfx;
        public AudioClip openBackPackSfx;
    }
}
