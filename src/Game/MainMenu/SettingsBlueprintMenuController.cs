/*
 * Drives the settings panel: music and sound sliders, a notifications toggle, language choice,
 * social links granting a one-time experience bonus, no-ads purchase and restore, a reset-progress
 * confirmation and a personal-data popup. Public methods are wired to UI events; each change is
 * written to the player data, saved, and redrawn by UpdateView, which derives labels and on/off
 * images from the sliders, player data and purchase state. Initialize must run first, since it
 * stores the callbacks and seeds the sliders. Animator events on the open and close clips start a
 * tween that scales the canvas horizontally between zero and the width captured in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Shared;
using LORRETEC.Ui.View.Menu;

namespace LORRETEC.Game.MainMenu
{
    public class SettingsBlueprintMenuController : MonoBehaviour
    {
        private const string K_OPEN = "open";
        /// <summary>
        /// Fraction of the open clip's length given to the content tween: a 1 second clip gives 0.9
        /// seconds, so content finishes before the clip ends.
        /// </summary>
        private const float CONTENT_OPEN_ANIMATION_MULTIPLIER = 0.9f;
        private const string VERSION_TEMPLATE = "Version: {0}";

        /// <summary>
        /// Experience added by each social button on its first press, also displayed as "+N".
        /// </summary>
        public int expBonus;
        public Animator animator;
        public RectTransform canvas;

        public Text followUsLabelText;
        public Text expCountText;
        public Text expLabelText;
        public Slider musicSlider;
        public Slider soundSlider;
        public TextMesh musicValueText;
        public TextMesh soundValueText;
        public Image musicOffImage;
        public Image soundOnImage;
        public Image soundOffImage;

        public Image notificationsFillOnImage;
        public Image notificationsFillOffImage;
        public Image notificationsHandleOnImage;
        public Image notificationsHandleOffImage;
        public Image notificationsIconOnImage;
        public Image notificationsIconOffImage;

        public TextMesh versionText;
        public LanguageScrollableList languageScrollableList;
        public Button noAdsButton;

        private Action updateProgressAction;
        private Action showGDPRCompliancePopupAction;
        /// <summary>
        /// Captured in Awake before any tween changes the scale; UpdateCanvasScale multiplies it by
        /// the tween value.
        /// </summary>
        private float originalCanvasScale;

        /// <summary>
        /// The setter stores the flag, updates the push subscription and saves in one step.
        /// </summary>
        private bool Notifications
        {
            get => DataManager.PlayerData.notifications;
            set
            {
                DataManager.PlayerData.notifications = value;
                PushNotificationManager.SetSubscription(value);
                DataManager.SavePlayerData();
            }
        }

        private DataManager DataManager => GameManager.Instance.DataManager;
        private NavigationManager NavigationManager => GameManager.Instance.NavigationManager;
        private PurchaseManager PurchaseManager => GameManager.Instance.PurchaseManager;
        private AchievementsManager AchievementsManager => GameManager.Instance.AchievementsManager;
        private SoundManager SoundManager => GameManager.Instance.SoundManager;
        private PushNotificationManager PushNotificationManager => GameManager.Instance.PushNotificationManager;
        /// <summary>
        /// Always false, so the no-ads button is always shown and only its interactability changes.
        /// </summary>
        private bool GamePaidVersion => false;

        private void Awake()
        {
            originalCanvasScale = canvas.localScale.x;
        }

        private void OnEnable()
        {
            // Redraws labels whenever the language changes while the panel is enabled.
            I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateView;
        }

        private void OnDisable()
        {
            I2.Loc.LocalizationManager.OnLocalizeEvent -= UpdateView;
        }

        public void Initialize(Action updateProgressAction, Action showGDPRCompliancePopupAction)
        {
            this.updateProgressAction = updateProgressAction;
            this.showGDPRCompliancePopupAction = showGDPRCompliancePopupAction;

            // Sliders are seeded from saved volumes before UpdateView, which reads the sliders
            // rather than the player data.
            musicSlider.value = DataManager.PlayerData.musicVolume;
            soundSlider.value = DataManager.PlayerData.soundVolume;

            UpdateView();
        }

        public void Open()
        {
            animator.SetBool(K_OPEN, true);
        }

        public void Close()
        {
            animator.SetBool(K_OPEN, false);
        }

        public void ResetGameButtonTapped()
        {
            var item = NavigationManager.Navigate(ConfirmationViewController.ResourcePath, NavigationType.Modal);
            var controller = item.gameObject.GetComponent<ConfirmationViewController>();
            // ResetGameProgress is passed as the callback so it runs only after the player
            // confirms.
            controller.SetControllerData(item, null, ResetGameProgress, I2.Loc.ScriptLocalization.Are_you_sure_you_want_to_reset_all_game_progress_);
        }

        public void RestorePurchasesButtonTapped()
        {
            PurchaseManager.RestorePurchases();
        }

        public void FacebookButtonTapped()
        {
            // The flag is set before the bonus so each network grants it once; the achievement
            // hook and link still run on every press.
            if (!DataManager.PlayerData.facebookFollowingBonusReceived)
            {
                DataManager.PlayerData.facebookFollowingBonusReceived = true;
                GetExpBonus();
            }

            AchievementsManager.FacebookTapped();
            Application.OpenURL("https://www.facebook.com/examplegamestudio");
        }

        public void InstagramButtonTapped()
        {
            if (!DataManager.PlayerData.instagramFollowingBonusReceived)
            {
                DataManager.PlayerData.instagramFollowingBonusReceived = true;
                GetExpBonus();
            }

            AchievementsManager.InstagramTapped();
            Application.OpenURL("https://www.instagram.com/examplegamestudio");
        }

        public void TwitterButtonTapped()
        {
            if (!DataManager.PlayerData.twitterFollowingBonusReceived)
            {
                DataManager.PlayerData.twitterFollowingBonusReceived = true;
                GetExpBonus();
            }

            AchievementsManager.TwitterTapped();
            Application.OpenURL("https://twitter.com/examplegamestudio");
        }

        public void MusicSliderValueChanged()
        {
            // Copies the slider into player data, saves, applies volumes through the sound
            // manager, then redraws.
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

        public void NotificationsTogglePressed()
        {
            Notifications = !Notifications;
            UpdateView();
        }

        public void ChangeLanguage(string language)
        {
            Debug.Log("ChangeLanguage:" + language);
            // An unknown language leaves the current one unchanged, but updateProgressAction runs
            // either way.
            if (I2.Loc.LocalizationManager.HasLanguage(language, true, true, true))
                I2.Loc.LocalizationManager.CurrentLanguage = language;

            updateProgressAction.Invoke();
        }

        public void NoAdPressed()
        {
            PurchaseManager.BuyNoAds((Product p) =>
            {
                // Acts only for the no-ads product; the redraw then disables the button once the
                // purchase is recorded.
                if (p.definition.id == PurchaseManager.PRODUCT_ID_NO_ADS)
                {
                    Debug.Log("BuyNoAds callback succeed");
                    UpdateView();
                }
            });
        }

        public void PersonalDataPressed()
        {
            showGDPRCompliancePopupAction();
        }

        private void UpdateView()
        {
            // Example: 0.456 becomes 46 and shows "46%"; any value under 0.005 rounds to 0 and
            // shows the off image.
            int musicVolume = Mathf.RoundToInt(musicSlider.value * 100);
            int soundVolume = Mathf.RoundToInt(soundSlider.value * 100);
            musicValueText.text = "" + musicVolume + "%";
            soundValueText.text = "" + soundVolume + "%";

            // Music has only an off image, while sound has both on and off images.
            musicOffImage.gameObject.SetActive(musicVolume == 0);
            soundOnImage.gameObject.SetActive(soundVolume != 0);
            soundOffImage.gameObject.SetActive(soundVolume == 0);

            notificationsFillOnImage.gameObject.SetActive(Notifications);
            notificationsFillOffImage.gameObject.SetActive(!Notifications);
            notificationsHandleOnImage.gameObject.SetActive(Notifications);
            notificationsHandleOffImage.gameObject.SetActive(!Notifications);
            notificationsIconOnImage.gameObject.SetActive(Notifications);
            notificationsIconOffImage.gameObject.SetActive(!Notifications);

            followUsLabelText.text = I2.Loc.ScriptLocalization.FOLLOW_US;
            expCountText.text = "+" + expBonus;
            expLabelText.text = I2.Loc.ScriptLocalization.exp;

            noAdsButton.gameObject.SetActive(!GamePaidVersion);
            noAdsButton.interactable = !PurchaseManager.IsNoAdsPurchased();

            versionText.text = string.Format(VERSION_TEMPLATE, Application.version);
        }

        private void ResetGameProgress()
        {
            // Clears, then saves and notifies so the rest of the menu reflects the empty progress.
            DataManager.PlayerData.Clear();
            DataManager.SavePlayerData();
            updateProgressAction.Invoke();
        }

        private void GetExpBonus()
        {
            DataManager.PlayerData.currentExperience += expBonus;
            DataManager.SavePlayerData();
            updateProgressAction.Invoke();
        }

        private void SaveSoundSettings()
        {
            DataManager.SavePlayerData();
            SoundManager.SetVolumesFromSettings();
        }

        public void OpeningAnimationEvent()
        {
            // Requires a clip playing on animator layer 0, since it reads the first clip info
            // entry.
            var clipTime = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
            StartContentAnimation(clipTime * CONTENT_OPEN_ANIMATION_MULTIPLIER, true);
        }

        public void ClosingAnimationEvent()
        {
            var clipTime = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
            StartContentAnimation(clipTime, false);
        }

        private void StartContentAnimation(float time, bool open)
        {
            // Scrolls the language list to the selected entry before the scale starts changing.
            languageScrollableList.ScrollToSelected();

            // Stops any running tween on this object so an opening and a closing tween never run
            // together.
            iTween.Stop(gameObject);
            // onupdate and oncomplete are method names that iTween calls by message on this
            // GameObject, so renaming UpdateCanvasScale or UpdateCanvasScaleComplited breaks the
            // animation without a compile error.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", open ? 0f : 1f,
                "to", open ? 1f : 0f,
                "time", time,
                "ignoretimescale", false,
                "easetype", iTween.EaseType.linear,
                "onupdate", "UpdateCanvasScale",
                "oncomplete", "UpdateCanvasScaleComplited"));
        }

        private void UpdateCanvasScale(float value)
        {
            // Only x is scaled: an original scale of 1.2 at tween value 0.5 gives 0.6.
            canvas.localScale = new Vector3(originalCanvasScale * value, canvas.localScale.y, canvas.localScale.z);
            // The list's scroll is recomputed every frame as the width changes.
            languageScrollableList.UpdateCurrentScroll();
        }

        private void UpdateCanvasScaleComplited()
        {
            languageScrollableList.UpdateCurrentScroll();
        }
    }
}
