/*
 * Controls a book that opens to offer the survival and campaign modes. Open stores the two play
 * callbacks, starts the open animation, and fills in localized texts, the kill count and the
 * campaign progress. Close only starts the closing animation, and the canvases are hidden by an
 * animation event when it ends.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;

namespace LORRETEC.Game.MainMenu {
    public class ModeSelectionBook : MonoBehaviour {
        private const string KEY_OPEN = "open";

        public Animator animator;

        public Canvas leftCanvas;
        public Canvas rightCanvas;

        public Text campaignTitleText;

        public Text survivalTitleText;
        public Text survivalDescriptionText;

        public Text campaignDescriptionText;

        public Text playSurvivalButtonText;
        public Text playCampaignButtonText;

        public Text zombieCountText;

        public Text campaignPercentText;
        public Image campaignPercentFill;

        private System.Action survivalModeAction;
        private System.Action campaignModeAction;

        private PlayerData PlayerData {
            get {
                return GameManager.Instance.DataManager.PlayerData;
            }
        }

        public void Open(System.Action survivalModeAction, System.Action campaignModeAction) {
            this.survivalModeAction = survivalModeAction;
            this.campaignModeAction = campaignModeAction;

            // The canvases are turned on here and turned off only by Awake and
            // ClosedAnimationEvent.
            animator.SetBool(KEY_OPEN, true);
            SetActiveCanvases(true);

            UpdateView();
        }

        public void Close() {
            animator.SetBool(KEY_OPEN, false);
        }

        private void Awake() {
            // The book starts closed with its pages hidden until Open is called.
            Close();
            SetActiveCanvases(false);
        }

        private void UpdateView() {
            campaignTitleText.text = ScriptLocalization.CAMPAIGN_TITLE;
            survivalTitleText.text = ScriptLocalization.SURVIVAL_TITLE;
            campaignDescriptionText.text = ScriptLocalization.CAMPAIGN_DESCRIPTION;
            survivalDescriptionText.text = ScriptLocalization.SURVIVAL_DESCRIPTION;
            playSurvivalButtonText.text = ScriptLocalization.PLAY;
            playCampaignButtonText.text = ScriptLocalization.PLAY;

            zombieCountText.text = GetZombieCount().ToString();

            var progress = GetCampaignProgress();

            // Example: a progress of 0.3 shows as "30%" and fills the bar to 0.3.
            campaignPercentText.text = Mathf.RoundToInt(progress * 100).ToString() + "%";
            campaignPercentFill.fillAmount = progress;
        }

        private int GetZombieCount() {
            return PlayerData.GetTotalKilledZombies();
        }

        /// <summary>
        /// Each campaign level that is not Locked adds an equal share. With 10 levels and 3
        /// unlocked, the sum is 0.3, give or take float error, which the rounding to two decimals
        /// removes. If the level count is 0, the loop does not run and the result is 0.
        /// </summary>
        private float GetCampaignProgress() {
            var progress = 0.0f;

            var levelCount = SceneNames.MAX_CAMPAIGN_LEVEL;
            var perLevel = 1.0f / levelCount;

            for (int i = 1; i <= levelCount; i++) {
                if (PlayerData.GetCampaignLevelStatus(i) != CampaignLevelStatusType.Locked) {
                    progress += perLevel;
                }
            }

            return (float)System.Math.Round(progress, 2, System.MidpointRounding.AwayFromZero);
        }

        private void SetActiveCanvases(bool enable) {
            leftCanvas.gameObject.SetActive(enable);
            rightCanvas.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Open must have been called first, because the callbacks are only assigned there.
        /// </summary>
        public void OnPlayCampaignButtonTapped() {
            campaignModeAction();
        }

        public void OnPlaySurvivalButtonTapped() {
            survivalModeAction();
        }

        /// <summary>
        /// Called from the closing animation, so the pages disappear only after the book has
        /// visibly shut.
        /// </summary>
        private void ClosedAnimationEvent() {
            SetActiveCanvases(false);
        }
    }
}
