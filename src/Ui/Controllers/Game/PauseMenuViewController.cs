/*
 * Runs the pause menu. SetControllerData stores the navigation item and four callbacks, loads the
 * saved music and sound volumes into the sliders, refreshes the view and starts the pause music.
 * Each navigation button runs its callback, if any, and then hides the menu. Slider changes write
 * the volume to player data, save it and make the sound manager reapply volumes. The auto-rounds
 * buttons toggle a per-difficulty flag and save it. UpdateView runs after every change to resync
 * icons and buttons with the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Ui.Controllers.Game
{
    public class PauseMenuViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/PauseMenuViewController";

        public Text titleText;
        public Slider musicSlider;
        public Slider soundSlider;
        public Image soundIconOnImage;
        public Image soundIconOffImage;
        public Image musicIconOnImage;
        public Image musicIconOffImage;
        public Button autoStartOnButton;
        public Button autoStartOffButton;
        public Text autoStartOnButtonText;
        public Text autoStartOffButtonText;
        public AudioClip pauseMenuMusicClip;

        private NavigationItem self;
        private System.Action restartAction;
        private System.Action backToMainMenuAction;
        private System.Action tutorialAction;
        private System.Action resumeAction;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }
        private SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }

        // View Controller API
        public void SetControllerData(NavigationItem self, System.Action restartAction, System.Action backToMainMenuAction,
            System.Action tutorialAction, System.Action resumeAction)
        {
            this.self = self;
            this.restartAction = restartAction;
            this.backToMainMenuAction = backToMainMenuAction;
            this.tutorialAction = tutorialAction;
            this.resumeAction = resumeAction;

            // The sliders are loaded before UpdateView because the icons are chosen from the
            // slider values, not from player data.
            this.musicSlider.value = DataManager.PlayerData.musicVolume;
            this.soundSlider.value = DataManager.PlayerData.soundVolume;
            UpdateView();

            // Sound
            this.SoundManager.PlayMusic(this.pauseMenuMusicClip);
        }

        private void UpdateView()
        {
            titleText.text = ScriptLocalization.PAUSED;
            // A value of exactly zero shows the off icon and any nonzero volume shows the on icon,
            // so each pair has exactly one visible image.
            soundIconOnImage.gameObject.SetActive(soundSlider.value != 0);
            soundIconOffImage.gameObject.SetActive(soundSlider.value == 0);
            musicIconOnImage.gameObject.SetActive(musicSlider.value != 0);
            musicIconOffImage.gameObject.SetActive(musicSlider.value == 0);
            // The flag is read for the difficulty of the current session, so each difficulty keeps
            // its own auto-rounds setting.
            bool autostartOn = DataManager.PlayerData.GetAutostartOption(DataManager.PlayerSessionData.currentDifficulty);
            autoStartOnButton.gameObject.SetActive(autostartOn);
            autoStartOffButton.gameObject.SetActive(!autostartOn);
            autoStartOnButtonText.text = ScriptLocalization.AUTO_ROUNDS_ON;
            autoStartOffButtonText.text = ScriptLocalization.AUTO_ROUNDS_OFF;
        }

        private void Close()
        {
            NavigationManager.HideNavigationItem(self);
        }

        // Button Actions
        public void HomeButtonTapped()
        {
            // Unlike the shared popups, the callback runs before the hide request; the same order
            // holds for all four navigation buttons.
            if (backToMainMenuAction != null)
            {
                backToMainMenuAction();
            }
            Close();
        }

        public void ResumeButtonTapped()
        {
            if (resumeAction != null)
            {
                resumeAction();
            }
            Close();
        }

        public void RestartButtonTapped()
        {
            if (restartAction != null)
            {
                restartAction();
            }
            Close();
        }

        public void TutorialButtonTapped()
        {
            if (tutorialAction != null)
            {
                tutorialAction();
            }
            Close();
        }

        public void MusicSliderValueChanged()
        {
            DataManager.PlayerData.musicVolume = musicSlider.value;
            SaveSoundSettings();
            UpdateView();
        }

        public void SoundSliderValueChanged()
        {
            DataManager.PlayerData.soundVolume = soundSlider.value;
            SaveSoundSettings();
            UpdateView();
        }

        /// <summary>
        /// The On button is visible while the option is on, so tapping it turns the option off; the
        /// Off button does the reverse.
        /// </summary>
        public void AutoStartOnButtonTapped()
        {
            DataManager.PlayerData.SetAutostartOption(DataManager.PlayerSessionData.currentDifficulty, false);
            DataManager.SavePlayerData();
            UpdateView();
        }

        public void AutoStartOffButtonTapped()
        {
            DataManager.PlayerData.SetAutostartOption(DataManager.PlayerSessionData.currentDifficulty, true);
            DataManager.SavePlayerData();
            UpdateView();
        }

        /// <summary>
        /// Saves first, then asks the sound manager to set volumes from the settings just written.
        /// </summary>
        private void SaveSoundSettings()
        {
            DataManager.SavePlayerData();
            SoundManager.SetVolumesFromSettings();
        }
    }
}
