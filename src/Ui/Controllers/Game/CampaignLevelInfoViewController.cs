/*
 * Builds the level-info screen from the controller's zombie view models, and Initialize must be
 * called first. Initialize lays out the horizontal list for the item count, creates one
 * ZombieInfoView per model, sets the scroll buttons, fills the story texts and reports the
 * starting slot offset. Tapping a zombie opens an info box through the scroll animation and hides
 * every entry button until the box closes. While a scroll button is held, Update moves the list
 * each frame, and the position is reported to the controller as a slot offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game.CampaignLevelInfo;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.Controllers.Game
{
    public class CampaignLevelInfoViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/CampaignLevelInfoViewController";

        private const float FIRST_ZOMBIE_SELECTED_POSITION = 1450;
        /// <summary>
        /// Divided by the model count in Initialize, so longer lists move more slowly in normalized
        /// terms: 10 models give 0.5 per second, 5 models give 1.
        /// </summary>
        private const float SCROLL_BUTTON_SPEED = 5;
        /// <summary>
        /// Chosen in UpdateListSettings by model count; any count other than 1 or 2, including 0,
        /// uses the three-or-more values.
        /// </summary>
        private const int LIST_LEFT_PADDING_FOR_TOTAL_1_ITEM = 1450;
        private const int LIST_LEFT_PADDING_FOR_TOTAL_2_ITEMS = 550;
        private const int LIST_LEFT_PADDING_FOR_TOTAL_3_AND_MORE_ITEMS = 0;
        private const int LIST_DEFAULT_SPACING = 0;
        private const int LIST_TOTAL_2_ITEMS_SPACING = 300;

        public Text levelDescriptionTitleText;
        public Text levelStoryText;
        public ZombieInfoView zombieInfoPrefab;
        public ScrollRect scrollRect;
        public CampaignLevelInfoScrollAnimation scrollAnimation;
        public ZombieInfoBoxView boxView;
        public Image[] scrollButtons;

        private CampaignLevelInfoController controller;
        private List<ZombieInfoViewModel> models;
        private List<ZombieInfoView> views;
        /// <summary>
        /// True only when there are more than three models. The scroll buttons show only then, and
        /// they return to this state after an info box closes.
        /// </summary>
        private bool defaultScrollButtonState;
        private bool leftScrollActivated;
        private bool rightScrollActivated;
        private float scrollButtonSensitivity = 0.2f;

        public void Initialize(CampaignLevelInfoController controller)
        {
            this.controller = controller;
            this.models = controller.GetZombieViewModels();
            this.defaultScrollButtonState = models.Count > 3;
            this.scrollButtonSensitivity = 1f / models.Count * SCROLL_BUTTON_SPEED;
            boxView.Hide();
            UpdateListSettings(models.Count);
            UpdateView();
            // Sends the starting offset, so the controller has a value before any scrolling
            // happens.
            controller.ScrollPositionChanged(GetCurrentSlotsOffset());
        }

        private void Update()
        {
            if(scrollRect.horizontal) {
                MoveScroll();
            }
        }

        private void UpdateView()
        {
            // Views are appended in model order, so views[i] matches models[i], which the open and
            // close callbacks rely on.
            views = new List<ZombieInfoView>(models.Count);
            for (int i = 0; i < models.Count; i++) {
                CreateView(i, models[i]);
            }
            UpdateScrollButtons(defaultScrollButtonState);
            
            levelDescriptionTitleText.text = controller.GetStoryTitle();
            levelStoryText.text = controller.GetLevelStory();
        }

        private void CreateView(int index, ZombieInfoViewModel model)
        {
            ZombieInfoView view = Instantiate (zombieInfoPrefab.gameObject, scrollRect.content).GetComponent<ZombieInfoView>();
            view.gameObject.SetActive(true);
            view.Initialize(index, model, OpenZombieInfoAction, CloseZombieInfoAction);
            views.Add(view);
        }
        
        private void UpdateScrollButtons(bool enable)
        {
            // Clearing both flags means a scroll started before the buttons were hidden or reset
            // does not keep running.
            leftScrollActivated = false;
            rightScrollActivated = false;
            foreach (var scrollButton in scrollButtons) {
                scrollButton.gameObject.SetActive(enable);
            }
        }

        private float GetCurrentSlotsOffset()
        {
            if (!views.Any())
                return 0.0f;

            // Converts the content's x position into item widths, using the first view's width for
            // every item. Content moves left as the list scrolls, so the sign is flipped: x = -600
            // with 300-wide items gives 2. Any positive x reports 0.
            float slotPos = scrollRect.content.anchoredPosition.x / views[0].GetWidth();
            return slotPos <= 0 ? -slotPos : 0;
        }
        
        private void OpenZombieInfoAction(int index)
        {
            // The box for the chosen index appears only when the opening animation calls back.
            UpdateScrollButtons(false);
            scrollAnimation.StartOpenInfoAnimation(views, index, (i) =>
            {
                boxView.Show(i,models[i].zombieTitle, models[i].zombieDescription, CloseZombieInfoAction);
            });
            for (int i = 0; i < views.Count; i++) {
                views[i].zombieInfoButton.gameObject.SetActive(false);
            }
        }
        
        private void CloseZombieInfoAction(int index)
        {
            // Scroll buttons return at once, but the zombie info buttons are re-enabled only when
            // the close animation finishes.
            UpdateScrollButtons(defaultScrollButtonState);
            boxView.Hide();
            scrollAnimation.StartCloseInfoAnimation(idx =>
            {
                for (int i = 0; i < views.Count; i++) {
                    views[i].zombieInfoButton.gameObject.SetActive(true);
                }
            });
        }

        private void MoveScroll()
        {
            if (leftScrollActivated)
            {
                // Scaled by frame time, so speed does not depend on frame rate; holding both
                // buttons cancels out.
                scrollRect.horizontalNormalizedPosition -= scrollButtonSensitivity * Time.deltaTime;
            }
            if (rightScrollActivated)
            {
                scrollRect.horizontalNormalizedPosition += scrollButtonSensitivity * Time.deltaTime;
            }
        }

        private void UpdateListSettings(int itemCount)
        {
            var horizontalLayoutGroup = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
            switch (itemCount)
            {
                case 1:
                    horizontalLayoutGroup.padding.left = LIST_LEFT_PADDING_FOR_TOTAL_1_ITEM;
                    horizontalLayoutGroup.spacing = LIST_DEFAULT_SPACING;
                    break;
                case 2:
                    horizontalLayoutGroup.padding.left = LIST_LEFT_PADDING_FOR_TOTAL_2_ITEMS;
                    horizontalLayoutGroup.spacing = LIST_TOTAL_2_ITEMS_SPACING;
                    break;
                default:
                    horizontalLayoutGroup.padding.left = LIST_LEFT_PADDING_FOR_TOTAL_3_AND_MORE_ITEMS;
                    horizontalLayoutGroup.spacing = LIST_DEFAULT_SPACING;
                    break;
            }
        }

        public void ScrollPositionChanged()
        {
            controller.ScrollPositionChanged(GetCurrentSlotsOffset());
        }

        public void ContinueButtonTapped()
        {
            controller.LoadLevel();
        }

        /// <summary>
        /// Pointer-down sets a flag and the matching pointer-up clears it; MoveScroll reads both
        /// flags every frame.
        /// </summary>
        public void ScrollLeftButtonPointerDown()
        {
            leftScrollActivated = true;
        }
        public void ScrollRightButtonPointerDown()
        {
            rightScrollActivated = true;
        }
        public void ScrollLeftButtonPointerUp()
        {
            leftScrollActivated = false;
        }
        public void ScrollRightButtonPointerUp()
        {
            rightScrollActivated = false;
        }
    }
}
