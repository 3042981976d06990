/*
 * Drives a level picker built from LevelPhoto objects and switches its display between campaign
 * and survival. Initialize wires each photo's selection and start callbacks back into this class.
 * UpdateView repaints the titles, the stars or best rounds, and the lock materials, and it reruns
 * on every localization change. Selecting an unlocked photo saves the current back action and
 * camera limits, opens that photo's difficulty menu and zooms in; the back button restores the
 * saved state. Choosing a difficulty records the new session, plays the photo's animation, zooms
 * fully in and loads the scene after a half-second delay.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Game.Model;
using LORRETEC.Ui.Controllers.Menu;

namespace LORRETEC.Game.MainMenu
{
    public class LevelSelection : MonoBehaviour
    {
        /// <summary>
        /// Offset added to the selected photo's world position when computing the camera target in
        /// LevelPhotoWasSelected.
        /// </summary>
        private Vector3 SELECT_PHOTO_CAMERA_DIFF_POSITION = new Vector3(-0.4f, 1.1f, 0.9f);
        private const string LEVEL_TITLE_TEMPLATE = "{0} {1}";
        private const string LEVEL_ROUNDS_TEMPLATE = "{0}: {1}";
        private const float SELECT_PHOTO_CAMERA_ZOOM = 0.7f;

        public Text levelSelection1Text;
        public Text levelSelection2Text;

        public AudioClip availableLevelClickAudio;
        public AudioClip lockedLevelClickAudio;

        public LevelPhoto[] photos;

        public Material unlockCampaignMaterial;
        public Material lockCampaignMaterial;
        public Material unlockSurvivalMaterial;
        public Material lockSurvivalMaterial;

        /// <summary>
        /// Set to campaign by Initialize. SetMode only stores the value, so UpdateView must be
        /// called afterwards for the screen to show the new mode.
        /// </summary>
        private GameModeType mode;

        private MainMenuViewController view;
        private MainMenuCameraController cameraController;

        /// <summary>
        /// Gates LevelPhotoWasSelected. It starts false, so taps are ignored until
        /// SetSelection(true) is called.
        /// </summary>
        private bool isSelectable;

        /// <summary>
        /// Both fields are captured when a level is selected and restored by
        /// DifficultyMenuBackAction. Selection is disabled in between, so a second tap cannot
        /// overwrite them.
        /// </summary>
        private System.Action previousBackAction;
        private CameraLimits previousCameraLimits;

        public DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        public AchievementsManager AchievementsManager { get { return GameManager.Instance.AchievementsManager; } }
        public AnalyticsManager AnalyticsManager { get { return GameManager.Instance.AnalyticsManager; } }
        public NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        public SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }

        private void OnEnable()
        {
            // Pairing this with the removal in OnDisable stops the static event from calling
            // UpdateView while this object is disabled.
            LocalizationManager.OnLocalizeEvent += UpdateView;
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= UpdateView;
        }

        public void Initialize(MainMenuViewController view, MainMenuCameraController cameraController)
        {
            mode = GameModeType.Campaign;
            this.view = view;

            this.cameraController = cameraController;

            for (int i = 0; i < photos.Length; i++)
            {
                // Each photo reports a tap through LevelPhotoWasSelected and a chosen difficulty
                // through StartLevel.
                photos[i].Initialize(LevelPhotoWasSelected, StartLevel);
            }
        }

        public void UpdateView()
        {
            bool isCampaignMode = mode == GameModeType.Campaign;
            string levelSelectionTextString = isCampaignMode ? ScriptLocalization.CAMPAIGN_TITLE : ScriptLocalization.SURVIVAL_TITLE;

            levelSelection1Text.text = levelSelectionTextString;
            levelSelection2Text.text = levelSelectionTextString;

            int playerLevel = DataManager.PlayerData.GetLevel();
            for (int i = 0; i < photos.Length; i++)
            {
                int currentPhotoLevelNumber = photos[i].levelNumber;

                // Both the stars and the round text are filled for every photo; the mode only
                // decides which of them is visible.
                photos[i].levelRatingStars.gameObject.SetActive(isCampaignMode);
                photos[i].roundText.gameObject.SetActive(!isCampaignMode);

                photos[i].levelRatingStars.Show(DataManager.PlayerData.GetCampaignLevelStatus(currentPhotoLevelNumber).GetStarsCount());
                photos[i].roundText.text = string.Format(LEVEL_ROUNDS_TEMPLATE, ScriptLocalization.ROUNDS, DataManager.PlayerData.GetMaxRound(currentPhotoLevelNumber).ToString());

                // playerLevel matters only in survival; campaign unlocking depends on the previous
                // level's status.
                bool isLevelAvailable = IsLevelAvailable(currentPhotoLevelNumber, playerLevel, mode);
                for (int j = 0; j < photos[i].renderers.Length; j++)
                {
                    if (isCampaignMode)
                        photos[i].renderers[j].sharedMaterial = isLevelAvailable ? unlockCampaignMaterial : lockCampaignMaterial;
                    else
                        photos[i].renderers[j].sharedMaterial = isLevelAvailable ? unlockSurvivalMaterial : lockSurvivalMaterial;
                }

                photos[i].difficultyMenu.UpdateView();
            }

            // The value is clamped to the photo count: with playerLevel 7 and 5 photos, level 5 is
            // reported.
            AchievementsManager.UnlockLevel(Mathf.Min(playerLevel, photos.Length));
        }

        public void SetSelection(bool isSelectable)
        {
            this.isSelectable = isSelectable;
        }

        public void SetMode(GameModeType mode)
        {
            this.mode = mode;
        }

        private void DifficultyMenuBackAction()
        {
            view.ShowBackButton(previousBackAction);

            // Undoes the selection zoom by clearing the target and offset, restoring the saved
            // limits and zooming out to 0.
            cameraController.SetTargetPosition(Vector3.zero);
            cameraController.SetTarget(null, true);
            cameraController.SetLimits(previousCameraLimits);
            cameraController.ZoomValue = 0f;

            SetSelection(true);
        }

        private void StartLevel(LevelPhoto levelPhoto, GameDifficultyType gameDifficulty)
        {
            // Campaign always goes to one shared info scene, while survival uses the level's own
            // scene name.
            string level = mode == GameModeType.Campaign ? SceneNames.CAMPAIGN_LEVEL_INFO : SceneNames.GetLevelSceneNameForSurvival(levelPhoto.levelNumber);
            levelPhoto.difficultyMenu.Hide();

            // Session and player data are prepared before the animation starts, so they are set by
            // the time the scene loads.
            DataManager.PlayerSessionData.StartNewLevel(levelPhoto.levelNumber, gameDifficulty, mode);
            DataManager.PlayerData.playerBackpack.healthPackRoundUsed = -1;
            DataManager.PlayerData.gameplayEvents.CheckAllEvents();
            view.HideBackButton();

            // Loading waits for the photo animation to finish, then zooms to 1 at speed 6, then
            // waits another 0.5 s.
            levelPhoto.StartAnimation(() =>
            {
                cameraController.SetZoomSpeed(MainMenuCameraController.LEVEL_TRANSITION_ZOOM_SPEED);
                cameraController.ZoomValue = 1f;

                this.CallbackAfterDelay(() =>
                {
                    AnalyticsManager.LogScreen(level);
                    NavigationManager.LoadScene(level, SceneTransitionType.FadeInOut);
                }, 0.5f);
            });
        }

        private void LevelPhotoWasSelected(LevelPhoto levelPhoto)
        {
            if (!isSelectable)
            {
                return;
            }

            // A locked level only plays the locked sound and leaves selection enabled.
            if (IsLevelAvailable(levelPhoto.levelNumber, DataManager.PlayerData.GetLevel(), mode))
            {
                // Blocks further photo taps while the difficulty menu is open;
                // DifficultyMenuBackAction enables them again.
                SetSelection(false);
                SoundManager.PlayUISound(availableLevelClickAudio, true);

                // Captured before the camera and back button change so the back action can restore
                // them.
                previousBackAction = view.GetbackButtonAction();
                previousCameraLimits = cameraController.GetCurrentLimit();
                {
                    levelPhoto.difficultyMenu.Show();

                    cameraController.ResetZRotation();
                    cameraController.SetTarget(levelPhoto.transform, true);
                    cameraController.SetLimits(new CameraLimits
                    {
                        maxZoom = 2f
                    });
                    cameraController.ZoomValue = SELECT_PHOTO_CAMERA_ZOOM;
                    // The target is expressed relative to the camera's parent. With the photo at
                    // (2,0,5) and the parent at the origin, the target is (1.6,1.1,5.9).
                    cameraController.SetTargetPosition(levelPhoto.transform.position + SELECT_PHOTO_CAMERA_DIFF_POSITION - cameraController.transform.parent.position);

                    // The lambda captures this photo so its difficulty menu can be hidden after
                    // the camera state is restored.
                    view.ShowBackButton(() =>
                    {
                        DifficultyMenuBackAction();
                        levelPhoto.difficultyMenu.Hide();
                    });
                }
            }
            else
            {
                SoundManager.PlayUISound(lockedLevelClickAudio, true);
            }
        }

        private bool IsLevelAvailable(int levelNumber, int playerLevel, GameModeType mode)
        {
            if (mode == GameModeType.Campaign)
            {
                return IsLevelAvailableForCampaign(levelNumber);
            }
            else
            {
                return IsLevelAvailableForSurvival(levelNumber, playerLevel);
            }
        }

        private bool IsLevelAvailableForSurvival(int levelNumber, int playerLevel)
        {
            // A survival level needs a scene name and playerLevel of at least levelNumber; for
            // example, playerLevel 3 unlocks levels 1 to 3.
            if (string.IsNullOrEmpty(SceneNames.GetLevelSceneNameForSurvival(levelNumber)) || playerLevel < levelNumber)
            {
                return false;
            }

            return true;
        }

        private bool IsLevelAvailableForCampaign(int levelNumber)
        {
            // A campaign level needs a scene name. Level 1 is then always open, and any other
            // level opens unless the previous level's status is NotCompleted. For example, level 4
            // opens once level 3 has any other status.
            if (string.IsNullOrEmpty(SceneNames.GetLevelSceneNameForCampaign(levelNumber)))
            {
                return false;
            }
            else if (levelNumber == 1)
            {
                return true;
            }
            else if (DataManager.PlayerData.GetCampaignLevelStatus(levelNumber - 1) == CampaignLevelStatusType.NotCompleted)
            {
                return false;
            }

            return true;
        }
    }
}
