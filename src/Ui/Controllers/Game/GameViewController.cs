/*
 * Binds the in-game HUD to a GameLevelController. Each tap handler forwards a user action to the
 * game controller, and UpdateView pulls gold, health, wave, speed, grid, shop and tower state back
 * from it to refresh texts, buttons and subviews. Initialize must run first, because it stores the
 * controller that every other method reads and wires the defense shop view's callbacks. The shop's
 * open state lives in isShopOpen and is changed through IsShopOpen, which plays the shop animation
 * and refreshes the view both when the change starts and when the animation calls back. The
 * tutorial entry points delegate to LevelTutorialViewController.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models;
using LORRETEC.Game;
using LORRETEC.Game.LevelControl;
using LORRETEC.Game.Model;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.Controllers.Game
{
    public class GameViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/GameViewController";

        [SerializeField]
        private Text goldText;

        [SerializeField]
        private Text roundLabelText;

        [SerializeField]
        private Text roundNumberText;

        [SerializeField]
        private DifficultyLabelView difficultyLabelView;

        [SerializeField]
        private DefenseShopView defenseShopView;

        [SerializeField]
        private TowerUpgradeMenuView towerUpgradeMenuView;

        [SerializeField]
        private TowerInfoView towerInfoView;

        [SerializeField]
        private Button closeDefenseShopButton;

        [SerializeField]
        private Button openDefenseShopButton;

        [SerializeField]
        private Button startZombieWaveButton;

        [SerializeField]
        private Text startZombieWaveTimerText;

        [SerializeField]
        private Button fastForwardButton;

        [SerializeField]
        private Button rewindButton;

        [SerializeField]
        private Button gridOnButton;

        [SerializeField]
        private Button gridOffButton;

        [SerializeField]
        private PlayerHealthView playerHealthView;

        [SerializeField]
        private LevelTutorialViewController tutorialViewController;

        private NavigationItem self;
        private GameLevelController gameController;

        /// <summary>
        /// The shop starts open. Only the IsShopOpen setter and ShowPauseMenuTutorial change this
        /// flag.
        /// </summary>
        private bool isShopOpen = true;

        /// <summary>
        /// The setter is ignored while the shop animation is in progress, so a second tap
        /// mid-animation neither flips the flag nor restarts the animation.
        /// </summary>
        private bool IsShopOpen
        {
            get
            {
                return this.isShopOpen;
            }

            set
            {
                if (this.defenseShopView.shopAnimation.InProgress)
                {
                    return;
                }

                this.isShopOpen = value;
                if (value)
                {
                    this.defenseShopView.shopAnimation.Show(() =>
                    {
                        this.UpdateView();
                    });
                }
                else
                {
                    this.defenseShopView.shopAnimation.Hide(() =>
                    {
                        this.UpdateView();
                    });
                }

                // Refreshes at once so the toggle buttons reflect the running animation. The Show
                // or Hide callback refreshes again when the animation reports completion.
                this.UpdateView();
            }
        }

        /// <summary>
        /// Must be called before UpdateView or any tap handler, since they all use gameController.
        /// Item, info, cancel, care package and music defense taps are routed through this
        /// controller, while the three placement events go straight to the game controller.
        /// </summary>
        public void Initialize(NavigationItem self, GameLevelController gameController)
        {
            this.gameController = gameController;
            this.self = self;

            this.defenseShopView.SetupActions(
                this.ItemShopButtonTapped,
                this.ItemShopInfoButtonTapped,
                this.ItemShopCanceledButtonTapped,
                this.CarePackageButtonTapped,
                gameController.UserStartedPlacingItemToScene,
                gameController.UserPlacedItemToScene,
                gameController.UserCanceledPlacingItemToScene,
                this.MusicDefenseItemButtonTapped);
        }

        /// <summary>
        /// Reads all displayed state from the game controller on every call, so it can be called
        /// after any change without tracking what changed.
        /// </summary>
        public void UpdateView()
        {
            // While the shop animation runs, both toggle buttons are hidden. Otherwise exactly one
            // of them shows, matching isShopOpen.
            this.closeDefenseShopButton.gameObject.SetActive(this.isShopOpen &&
                !this.defenseShopView.shopAnimation.InProgress);
            this.openDefenseShopButton.gameObject.SetActive(!this.isShopOpen &&
                !this.defenseShopView.shopAnimation.InProgress);

            this.defenseShopView.UpdateDefenseShopViews(
                this.gameController.ShopItems,
                this.gameController.CurrentCarePackage,
                this.gameController.MusicDefenseItem,
                this.gameController.Health,
                this.gameController.Gold,
                this.gameController.PlayerLevel,
                this.isShopOpen);

            this.goldText.text = this.gameController.Gold.ToString();
            // Health is passed to the health view as a share of GameLevelController.MAX_HEALTH.
            this.playerHealthView.SetHealth(this.gameController.Health / GameLevelController.MAX_HEALTH);

            this.roundLabelText.text = ScriptLocalization.ROUND;
            // Survival mode shows only the current wave, for example 7. Other modes show it
            // against the last wave, for example 7/20.
            this.roundNumberText.text = this.gameController.GameMode == GameModeType.Survival ?
                this.gameController.CurrentWave.ToString() :
                string.Format("{0}/{1}", this.gameController.CurrentWave, this.gameController.MaxWave);

            this.difficultyLabelView.UpdateView(this.gameController.CurrentDifficulty);

            // Each grid pair and each speed pair uses complementary conditions, so exactly one
            // button of each pair is visible: fast forward unless the speed is already SpeedUp2,
            // and rewind only at SpeedUp2.
            this.gridOnButton.gameObject.SetActive(!this.gameController.GridVisible);
            this.gridOffButton.gameObject.SetActive(this.gameController.GridVisible);
            this.startZombieWaveButton.gameObject.SetActive(this.gameController.IsNextWaveReady());
            this.fastForwardButton.gameObject.SetActive(
                this.gameController.CurrentTimeStatus != GameTimeType.SpeedUp2);
            this.rewindButton.gameObject.SetActive(
                this.gameController.CurrentTimeStatus == GameTimeType.SpeedUp2);

            this.towerUpgradeMenuView.SetData(this.gameController.SelectedTower, this.gameController.PlayerLevel);
            this.towerInfoView.UpdateView(this.gameController.TowerDescriptorForInfoPanel);

            // A negative autostart time blanks the countdown. Zero or more is shown as the number,
            // so 5 shows "5".
            int restTime = this.gameController.WaveAutostartTime;

            this.startZombieWaveTimerText.text = (restTime >= 0) ? restTime.ToString() : string.Empty;
        }

        public NavigationItem GetNavigationItem()
        {
            return this.self;
        }

        public void ShowTutorial()
        {
            this.tutorialViewController.ShowTutorual();
        }

        /// <summary>
        /// If the shop is closed, it is snapped open without animation and the backing field is set
        /// directly. This bypasses the IsShopOpen setter and its in-progress guard, so the shop is
        /// visible before the pause tutorial highlights it.
        /// </summary>
        public void ShowPauseMenuTutorial(Action closeCallback)
        {
            if (!this.IsShopOpen)
            {
                this.defenseShopView.shopAnimation.ShowWithoutAnimation();
                this.isShopOpen = true;
                this.UpdateView();
            }

            this.tutorialViewController.ShowPauseMenuTutorial(closeCallback);
        }

        public void OpenDefenseShopButtonTapped()
        {
            this.IsShopOpen = true;
        }

        /// <summary>
        /// Tower info is closed even when the shop close itself is ignored because its animation is
        /// still running.
        /// </summary>
        public void CloseDefenseButtonTapped()
        {
            this.gameController.UserCloseTowerInfo();
            this.IsShopOpen = false;
        }

        public void ResetCameraButtonTapped()
        {
            this.gameController.UserResetCamera();
        }

        public void StartWaveButtonTapped()
        {
            this.gameController.UserStartedWave();
        }

        public void CloseTowerInfoButtonTapped()
        {
            this.gameController.UserCloseTowerInfo();
        }

        /// <summary>
        /// Dispatches on the tapped item's status. A pending confirmation completes the purchase, a
        /// purchasable item starts one, a purchased item is used, and any other status does
        /// nothing.
        /// </summary>
        public void ItemShopButtonTapped(int index)
        {
            switch (this.gameController.ShopItems[index].status)
            {
                case ShopItemStatusType.ConfirmPurchasing:
                    this.gameController.UserPurchasedItem(index);
                    break;
                case ShopItemStatusType.СanBePurchased:
                    this.gameController.UserTryPurchaseItem(index);
                    break;
                case ShopItemStatusType.Purchased:
                    this.gameController.UserUsedItem(index);
                    break;
            }
        }

        public void ItemShopInfoButtonTapped(int index)
        {
            this.gameController.UserOpenTowerInfo(index);
        }

        /// <summary>
        /// isActivated chooses between using and cancelling the given care package reward.
        /// </summary>
        public void CarePackageButtonTapped(CarePackageRewardType rewardType, bool isActivated)
        {
            if (isActivated)
            {
                this.gameController.UserUsedCarePackage(rewardType);
            }
            else
            {
                this.gameController.UserCanceledCarePackage(rewardType);
            }
        }

        public void ItemShopCanceledButtonTapped(int index)
        {
            this.gameController.UserCancelPurchaseItem(index);
        }

        public void PauseButtonTapped()
        {
            this.gameController.UserPausedGame();
        }

        public void FastForwardButtonTapped()
        {
            this.gameController.UserChangedGameSpeedToSpeedUp();
        }

        /// <summary>
        /// Rewind returns the game to normal speed; it does not step time back.
        /// </summary>
        public void RewindButtonTapped()
        {
            this.gameController.UserChangedGameSpeedToNormal();
        }

        public void GridOnButtonTapped()
        {
            this.gameController.UserChangedGridVisibility(true);
        }

        public void GridOffButtonTapped()
        {
            this.gameController.UserChangedGridVisibility(false);
        }

        /// <summary>
        /// Each upgrade handler sends one TowerUpgradeType. The target order upgrades here go
        /// through UserUpgradedTower, unlike the order buttons below, which call
        /// UserChangedTowerOrder.
        /// </summary>
        public void TowerUpgradeRangeButtonTapped()
        {
            this.gameController.UserUpgradedTower(TowerUpgradeType.Range);
        }

        public void TowerUpgradeDamageButtonTapped()
        {
            this.gameController.UserUpgradedTower(TowerUpgradeType.Damage);
        }

        public void TowerUpgradeTimeBetweenFireButtonTapped()
        {
            this.gameController.UserUpgradedTower(TowerUpgradeType.TimeBetweenFire);
        }

        public void TowerUpgradeTargetOrderStrongestButtonTapped()
        {
            this.gameController.UserUpgradedTower(TowerUpgradeType.TargetStrongestOrder);
        }

        public void TowerUpgradeTargetOrderWeakestButtonTapped()
        {
            this.gameController.UserUpgradedTower(TowerUpgradeType.TargetWeakestOrder);
        }

        public void SellTowerButtonTapped()
        {
            this.gameController.UserSoldTower();
        }

        /// <summary>
        /// The first-in-order button maps to TargetOrder.Closest.
        /// </summary>
        public void FirstInOrderButtonTapped()
        {
            this.gameController.UserChangedTowerOrder(TargetOrder.Closest);
        }

        public void StrongestOrderButtonTapped()
        {
            this.gameController.UserChangedTowerOrder(TargetOrder.Strongest);
        }

        public void WeakestOrderButtonTapped()
        {
            this.gameController.UserChangedTowerOrder(TargetOrder.Weakest);
        }

        public void MusicDefenseItemButtonTapped()
        {
            this.gameController.UserUsedMusicDefenseItem();
        }
    }
}
