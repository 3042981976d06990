/*
 * Builds and refreshes the in-game defense shop list and its three care package offers from model
 * data pushed in through UpdateDefenseShopViews. It also scrolls the list toward a care package
 * when the player runs low. Callbacks are stored once by SetupActions and copied onto the item
 * views each time the list is rebuilt. Each refresh recreates item views only when the item count
 * changes, then restyles every row by its status and attaches a drag installer to purchased towers
 * and draggable items. Update runs every frame and scrolls to the health or gold package once
 * scrolling has been idle long enough, the shop is open and no tower item is in Purchased status.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game.Model;
using LORRETEC.Game;

namespace LORRETEC.Ui.View.Game
{
    public class DefenseShopView : MonoBehaviour
    {
        /// <summary>
        /// Sibling slot in the content where new item views are placed. CreateItemViews walks the
        /// items backwards, and each new view pushes the earlier ones down. For three items, item2
        /// goes to slot 1, then item1 takes slot 1, then item0 does. The final order is item0,
        /// item1, item2, starting right after the child at slot 0.
        /// </summary>
        const int SHOP_ITEMS_INSERT_INDEX = 1;
        /// <summary>
        /// A care package gets focus at or below these values. Health must be 50 or less and gold
        /// 100 or less, and the package must also offer a positive reward of that kind.
        /// </summary>
        const float CARE_PACKAGE_HEALTH_THRESHOLD = 50.0f;
        const int CARE_PACKAGE_GOLD_THRESHOLD = 100;
        /// <summary>
        /// After a scroll, autofocus waits 5 seconds of unscaled time. After each autofocus, it
        /// waits 20 seconds.
        /// </summary>
        const float CARE_PACKAGE_FOCUS_IDLE_TIME = 5.0f;
        const float CARE_PACKAGE_FOCUS_COOLDOWN_TIME = 20.0f;

        public DefenseShopItemView defenseShopItemViewPrefab = null;
        public RectTransform shopRectTransform = null;
        public ScrollRect scrollRect = null;
        public RectTransform contentRectTransform = null;
        public DefenseShopAnimation shopAnimation = null;

        public DefenseShopItemView[] defenseShopItemViews = null;
        public DefenseShopLevelView[] levelsViewPrefabs = null;

        public Button musicDefenseItem;

        public CarePackageShopItemView carePackageHealth = null;
        public CarePackageShopItemView carePackageGold = null;
        public CarePackageShopItemView carePackageExp = null;

        public System.Action<int> itemPurchaseAction;
        public System.Action<int> itemShopInfoAction;
        public System.Action<int> itemCancelPurchaseAction;
        public System.Action<CarePackageRewardType, bool> carePackageButtonTappedAction;
        public System.Action<int> placementStartedAction;
        public System.Action<int, GameObject> placementCompletedAction;
        public System.Action<int> placementAbortedAction;
        public System.Action musicDefenseItemAction;

        /// <summary>
        /// Passed to DefenseShopLevelView rows in UpdateItem.
        /// </summary>
        private int playerLevel = 0;
        private bool isShopOpen = false;
        /// <summary>
        /// Reset at the start of every item refresh. UpdateItem sets it when any tower item is in
        /// Purchased status, and while it is set, autofocus is held back.
        /// </summary>
        private bool purchasedTowerExist = false;

        /// <summary>
        /// Unscaled time before which autofocus is suppressed. It is raised by ScrollValueChanged
        /// and by each autofocus.
        /// </summary>
        private float autofocusOnTime = 0.0f;
        /// <summary>
        /// Recomputed on every refresh by UpdateCarePackageTriggers. These flags drive both the
        /// scroll target and the focus animator flag on the package views.
        /// </summary>
        private bool healthCarePackageFocusTrigger = false;
        private bool goldCarePackageFocusTrigger = false;

        /// <summary>
        /// Stores the host's callbacks. SetupDefaultCallbacks and UpdatePackakeView read them
        /// later, so call this before the first refresh that creates views.
        /// </summary>
        public void SetupActions(
            System.Action<int> itemPurchaseAction,
            System.Action<int> itemShopInfoAction,
            System.Action<int> itemCancelPurchaseAction,
            System.Action<CarePackageRewardType, bool> carePackageButtonTappedAction,
            System.Action<int> placementStartedAction,
            System.Action<int, GameObject> placementCompletedAction,
            System.Action<int> placementAbortedAction,
            System.Action musicDefenseItemAction)
        {
            this.itemPurchaseAction = itemPurchaseAction;
            this.itemShopInfoAction = itemShopInfoAction;
            this.itemCancelPurchaseAction = itemCancelPurchaseAction;
            this.carePackageButtonTappedAction = carePackageButtonTappedAction;
            this.placementStartedAction = placementStartedAction;
            this.placementCompletedAction = placementCompletedAction;
            this.placementAbortedAction = placementAbortedAction;
            this.musicDefenseItemAction = musicDefenseItemAction;
        }

        /// <summary>
        /// Items are refreshed first so purchasedTowerExist is current before anything else runs.
        /// The triggers are then computed before the package views, because UpdatePackakeView reads
        /// them to set the focus animation.
        /// </summary>
        public void UpdateDefenseShopViews(List<ShopItem> shopItems, CarePackage carePackage, bool isMusicDefenseItemAvailable, float currentHealth, int currentGold, int playerLevel, bool isShopOpen)
        {
            this.playerLevel = playerLevel;
            this.isShopOpen = isShopOpen;
            UpdateDefenseShopItemsView(shopItems);
            UpdateCarePackageTriggers(carePackage, currentHealth, currentGold);
            UpdateDefenseShopCarePackagesView(carePackage);
            musicDefenseItem.gameObject.SetActive(isMusicDefenseItemAvailable);
        }

        /// <summary>
        /// Replaces the item-view callbacks with the ones given. A later rebuild caused by a change
        /// in item count puts the stored defaults back.
        /// </summary>
        public void SetupCustomCallbacks(System.Action<int> itemPurchaseAction, System.Action<int> itemCancelPurchaseAction, System.Action<int> itemShopInfoAction)
        {
            SetupCallbacks(itemPurchaseAction, itemCancelPurchaseAction, itemShopInfoAction);
        }

        public void SetupDefaultCallbacks()
        {
            SetupCallbacks(itemPurchaseAction, itemCancelPurchaseAction, itemShopInfoAction);
        }

        void Update()
        {
            ProcessCarePackagesAutofocus();
        }

        private void ProcessCarePackagesAutofocus()
        {
            // All three conditions must hold: the idle or cooldown time has passed, the shop is
            // open, and no purchased tower exists. Because the triggers persist between refreshes,
            // the focus repeats every 20 seconds for as long as they stay true.
            if ((autofocusOnTime < Time.unscaledTime) && isShopOpen && !purchasedTowerExist)
            {
                if (healthCarePackageFocusTrigger || goldCarePackageFocusTrigger)
                {
                    autofocusOnTime = Time.unscaledTime + CARE_PACKAGE_FOCUS_COOLDOWN_TIME;
                    // Health takes priority when both triggers are set.
                    shopAnimation.ScrollToItem(healthCarePackageFocusTrigger ? carePackageHealth.transform : carePackageGold.transform);
                }
            }
        }

        private void UpdateDefenseShopItemsView(List<ShopItem> shopItems)
        {
            // Cleared here so that only towers still in Purchased status in this list can set it
            // again.
            purchasedTowerExist = false;
            if (shopItems == null)
            {
                RemoveAllItemView();
                return;
            }
            // Views are only rebuilt when the count differs. If the count stays the same, the
            // existing views are reused and restyled in place, even if the kinds of item have
            // changed.
            if (defenseShopItemViews == null || defenseShopItemViews.Length != shopItems.Count)
            {
                RemoveAllItemView();
                CreateItemViews(shopItems);
                SetupDefaultCallbacks();
            }
            for (int i = 0; i < shopItems.Count; i++)
            {
                UpdateItem(defenseShopItemViews[i], shopItems[i], i);
            }
        }

        private void UpdateDefenseShopCarePackagesView(CarePackage carePackage)
        {
            // With no package, or one already redeemed, all three offers are hidden.
            if (carePackage == null || carePackage.isRedeemed)
            {
                carePackageHealth.gameObject.SetActive(false);
                carePackageGold.gameObject.SetActive(false);
                carePackageExp.gameObject.SetActive(false);
                return;
            }
            
            // The experience offer never gets the focus animation. Only the gold and health offers
            // use their triggers.
            UpdatePackakeView(carePackage.GetFullExperienceReward(), carePackageExp, carePackage.selectedShopItem, false);
            UpdatePackakeView(carePackage.GetFullGoldRewar(), carePackageGold, carePackage.selectedShopItem, goldCarePackageFocusTrigger);
            UpdatePackakeView(carePackage.GetFullHealthRewar(), carePackageHealth, carePackage.selectedShopItem, healthCarePackageFocusTrigger);

            carePackageExp.labelText.text = I2.Loc.ScriptLocalization.exp;
        }

        /// <summary>
        /// Shows the offer only for a positive value, with the amount as "+value". The offer whose
        /// reward type matches the selected one turns into its confirmation state, with the button
        /// disabled and the earn label swapped for the confirmation object.
        /// </summary>
        private void UpdatePackakeView(int value, CarePackageShopItemView view, CarePackageRewardType selectedShopItemType, bool focusAnimation)
        {
            view.buttonUseAction = carePackageButtonTappedAction;
            view.gameObject.SetActive(value > 0);
            view.amountText.text = "+" + value.ToString();
            view.earnText.text = I2.Loc.ScriptLocalization.EARN;

            var isSelected  = (view.rewardType == selectedShopItemType);
            view.button.interactable = !isSelected;
            view.itemEarnLabelGameObject.SetActive(!isSelected);
            view.itemUseConfirmationObject.SetActive(isSelected);

            // The animator is only touched when the view is active in the hierarchy. A view hidden
            // just above is skipped.
            if (view.gameObject.activeInHierarchy)
            {
                view.animator.SetBool(CarePackageShopItemView.K_FOCUS, focusAnimation);
            } 
        }

        private void UpdateCarePackageTriggers(CarePackage carePackage, float currentHealth, int currentGold)
        {
            if (carePackage == null || carePackage.isRedeemed)
            {
                healthCarePackageFocusTrigger = false;
                goldCarePackageFocusTrigger = false;
                return;
            }
            healthCarePackageFocusTrigger = 
                (currentHealth <= CARE_PACKAGE_HEALTH_THRESHOLD) &&  (carePackage.GetFullHealthRewar() > 0);
            goldCarePackageFocusTrigger = 
                (currentGold <= CARE_PACKAGE_GOLD_THRESHOLD) && (carePackage.GetFullGoldRewar() > 0);
        }

        /// <summary>
        /// Destroys each view's GameObject and drops the array. When the array is already null,
        /// nothing happens.
        /// </summary>
        private void RemoveAllItemView()
        {
            if (defenseShopItemViews == null)
            {
                return;
            }
            for (int i = 0; i < defenseShopItemViews.Length; i++)
            {
                Destroy(defenseShopItemViews[i].gameObject);
            }
            defenseShopItemViews = null;
        }

        private void CreateItemViews(List<ShopItem> items)
        {
            int itemsCount = items.Count;
            defenseShopItemViews = new DefenseShopItemView[itemsCount];
            for (int i = itemsCount - 1; i >= 0; i--)
            {
                defenseShopItemViews[i] = CreateDefenseShopItemView(items[i].customView);
                defenseShopItemViews[i].transform.SetSiblingIndex(SHOP_ITEMS_INSERT_INDEX);
            }
        }

        /// <summary>
        /// Uses the default prefab for ShopItemCustomViewId.None; otherwise it uses the first level
        /// prefab whose customViewId matches. It is parented with worldPositionStays false, so the
        /// clone keeps its local layout values. The installer starts empty, so
        /// UpdateShopItemInstaller attaches one the first time the item is Purchased.
        /// </summary>
        private DefenseShopItemView CreateDefenseShopItemView(ShopItemCustomViewId customView)
        {
            DefenseShopItemView defenseShopItemView = Instantiate(customView == ShopItemCustomViewId.None
                ? defenseShopItemViewPrefab.gameObject
                : levelsViewPrefabs.FirstOrDefault(p => p.customViewId == customView).gameObject).GetComponent<DefenseShopItemView>();
            defenseShopItemView.transform.SetParent(this.contentRectTransform, false);
            
            defenseShopItemView.shopItemInstaller = null;
            defenseShopItemView.gameObject.SetActive(true);

            return defenseShopItemView;
        }

        private void UpdateItem(DefenseShopItemView view, ShopItem model, int index)
        {
            view.itemIndex = index;
            view.itemImage.sprite = model.sprite;
            view.priceText.text = model.price.ToString();
            // The switch below overwrites this label for every item type.
            view.placeText.text = model.itemType == ShopItemType.Tower ? I2.Loc.ScriptLocalization.PLACE : I2.Loc.ScriptLocalization.USE;

            switch (model.itemType)
            {
                case ShopItemType.ItemDraggable: view.placeText.text = I2.Loc.ScriptLocalization.PLACE; break;
                case ShopItemType.Tower: view.placeText.text = I2.Loc.ScriptLocalization.PLACE; break;
                case ShopItemType.PlayerBackpack: view.placeText.text = I2.Loc.ScriptLocalization.INVENTORY; break;
                case ShopItemType.ItemUsable: view.placeText.text = I2.Loc.ScriptLocalization.USE; break;
                default: view.placeText.text = I2.Loc.ScriptLocalization.USE; break;
            }

            var isTower = (model.itemType == ShopItemType.Tower);
            switch (model.status)
            {
                // An unavailable item shows the default prefab's sprite in place of its own. Its
                // button is disabled and all labels are hidden.
                case ShopItemStatusType.NotAvailible:
                    view.button.interactable = false;
                    view.infoButtonGameObject.SetActive(false);
                    view.itemImage.sprite = defenseShopItemViewPrefab.itemImage.sprite;
                    view.itemPurchaseLabelGameObject.SetActive(false);
                    view.itemPlacementLabelGameObject.SetActive(false);
                    view.itemPurchaseConfirmationObject.SetActive(false);
                    break;
                case ShopItemStatusType.СanBePurchased:
                    view.button.interactable = true;
                    view.infoButtonGameObject.SetActive(isTower);
                    view.itemPurchaseLabelGameObject.SetActive(true);
                    view.itemPlacementLabelGameObject.SetActive(false);
                    view.itemPurchaseConfirmationObject.SetActive(false);
                    break;
                case ShopItemStatusType.ConfirmPurchasing:
                    view.button.interactable = false;
                    view.infoButtonGameObject.SetActive(isTower);
                    view.itemPurchaseLabelGameObject.SetActive(false);
                    view.itemPlacementLabelGameObject.SetActive(false);
                    view.itemPurchaseConfirmationObject.SetActive(true);
                    break;
                // A purchased tower's button is disabled and it is moved by dragging through its
                // installer. Other purchased items stay tappable.
                case ShopItemStatusType.Purchased:
                    view.button.interactable = !isTower;
                    view.infoButtonGameObject.SetActive(isTower);
                    view.itemPurchaseLabelGameObject.SetActive(false);
                    view.itemPlacementLabelGameObject.SetActive(true);
                    view.itemPurchaseConfirmationObject.SetActive(false);
                    if (isTower)
                    {
                        purchasedTowerExist = true;
                    }
                    break;
            }

            // Custom-view rows were created from a DefenseShopLevelView prefab, so that component
            // is fetched here to draw level data.
            if (model.customView != ShopItemCustomViewId.None)
            {
                view.GetComponent<DefenseShopLevelView>().UpdateView(model, playerLevel);
            }

            UpdateShopItemInstaller(view, model, index);
        }

        private void SetupCallbacks(System.Action<int> itemPurchaseAction, System.Action<int> itemCancelPurchaseAction, System.Action<int> itemShopInfoAction)
        {
            for (int i = 0; i < defenseShopItemViews.Length; i++)
            {
                defenseShopItemViews[i].buttonPressAction = itemPurchaseAction;
                defenseShopItemViews[i].buttonInfoAction = itemShopInfoAction;
                defenseShopItemViews[i].buttonCancelPurchaseItemAction = itemCancelPurchaseAction;
            }
        }

        /// <summary>
        /// Keeps a drag installer on a view only while its item is Purchased, and destroys the
        /// installer in any other status. Towers get a TowerMover built from the tower descriptor's
        /// movable prefab. Draggable items get a ShopItemMover built from the defense item
        /// descriptor's movable prefab. Other item types get none. The index goes into Setup so the
        /// placement callbacks can identify the item.
        /// </summary>
        private void UpdateShopItemInstaller(DefenseShopItemView view, ShopItem model, int index)
        {
            if (model.status != ShopItemStatusType.Purchased)
            {
                if (view.shopItemInstaller != null)
                {
                    Destroy(view.shopItemInstaller);
                }
                return;
            }
            if (view.shopItemInstaller == null)
            {
                if (model.itemType == ShopItemType.Tower)
                {
                    TowerMover mover = view.gameObject.AddComponent<TowerMover>();
                    mover.CreateTransformGesture();
                    view.shopItemInstaller = mover;
                    view.shopItemInstaller.Setup(index, ((LORRETEC.ScriptableObjects.TowerDescriptor)model.itemScriptableObject).movableTowerPrefab.gameObject,
                        placementStartedAction, placementCompletedAction, placementAbortedAction);
                }
                if (model.itemType == ShopItemType.ItemDraggable)
                {
                    ShopItemMover mover = view.gameObject.AddComponent<ShopItemMover>();
                    mover.CreateTransformGesture();
                    view.shopItemInstaller = mover;
                    view.shopItemInstaller.Setup(index, ((LORRETEC.ScriptableObjects.DefenseItemDescriptor)model.itemScriptableObject).movableShopItemPrefab.gameObject,
                        placementStartedAction, placementCompletedAction, placementAbortedAction);
                }
            }
        }

        /// <summary>
        /// Delays autofocus to at least 5 seconds after the latest scroll, and keeps any later
        /// cooldown. For example, a scroll at t=100 sets 105, but if a focus at t=90 had already
        /// set 110, the value stays 110.
        /// </summary>
        public void ScrollValueChanged(Vector2 value)
        {
            var newTime = Time.unscaledTime + CARE_PACKAGE_FOCUS_IDLE_TIME;
            autofocusOnTime = Mathf.Max(autofocusOnTime, newTime);
        }

        public void MusicDefenseItemButtonTapped()
        {
            this.musicDefenseItemAction.Invoke();
        }
    }
}
