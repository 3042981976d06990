/*
 * Renders a defense sale notification. It shows the discount, or a free label for a full percent
 * discount, plus which towers and non-tower items the sale covers. UpdateView casts the base event
 * to DefenseItemsSaleGameplayEvent, sets the value texts, then calls UpdateItemList.
 * UpdateItemList hides every list text and then shows either one "all" title or one title with a
 * comma-separated list. The viewType splits a mixed sale across two boxes: towers go on the First
 * view and non-tower items on the Second.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;
using LORRETEC.Game.Model;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class DefenseItemSaleRewardBoxView : MonoBehaviour
    {
        public Text allItemsText;
        public Text itemsTypeTitleText;
        public Text itemsListText;
        public Text offValueText;
        public Text offLabelText;
        public Text freeText;
       
        public void UpdateView(BaseGameplayEvent baseModel, GameplayEventViewType viewType)
        {
            // The cast assumes the event is a DefenseItemsSaleGameplayEvent; any other type throws
            // InvalidCastException.
            var model = (DefenseItemsSaleGameplayEvent)baseModel;

            offValueText.text = GetOffValue(model);

            freeText.text = I2.Loc.ScriptLocalization.FREE;
            offLabelText.text = I2.Loc.ScriptLocalization.OFF_AFTER_SALE_VALUE;

            // Free only for a percent sale of exactly 1, that is 100%; a flat coin value never
            // counts as free.
            bool isFree = model.valueType == DefenseItemsSaleGameplayEvent.SaleValueOffType.Percent && model.value == 1f;

            freeText.gameObject.SetActive(isFree);
            offValueText.gameObject.SetActive(!isFree);

            UpdateItemList(model, viewType);
        }

        private string GetOffValue(DefenseItemsSaleGameplayEvent model)
        {
            if(model.valueType == DefenseItemsSaleGameplayEvent.SaleValueOffType.Percent)
            {
                // Percent values are fractions: 0.25 becomes "25%".
                return Mathf.RoundToInt(model.value * 100) + "%";
            }

            // Flat values are truncated, not rounded: 150.7 shows as "150" followed by the
            // localized coins text.
            return ((int)model.value) + " " + I2.Loc.ScriptLocalization.coins_AFTER_SALE_VALUE;
        }

        private void UpdateItemList(DefenseItemsSaleGameplayEvent model, GameplayEventViewType viewType)
        {
            var allDefensesString = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_DEFENSE_ITEMS;
            var allTowersString = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_DEFENSE_TOWERS;
            var allObstaclesString = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_NON_TOWER_DEFENSES;
            var someObstaclesString = I2.Loc.ScriptLocalization.NOTIFICATION_NON_TOWER_DEFENSES;
            var someTowersString = I2.Loc.ScriptLocalization.TOWERS;

            // All three texts start hidden so a view reused for a different event shows only what
            // this event sets.
            allItemsText.gameObject.SetActive(false);
            itemsTypeTitleText.gameObject.SetActive(false);
            itemsListText.gameObject.SetActive(false);

            var isAllTowersOnThisView = model.IsAllTowersOnSale();
            var isAllObstaclesOnThisView = model.IsAllItemsOnSale();
            var isSomeTowersOnThisView = model.IsAnyTowerOnSale();
            var isSomeObstaclesOnThisView = model.IsAnyItemOnSale();

            // When both towers and items are all on sale, one combined title is shown on either
            // view.
            if (isAllTowersOnThisView && isAllObstaclesOnThisView)
            {
                ShowOnlyTitle(allDefensesString);
                return;
            }
            
            // All towers alone is shown only on the First view; the Second view falls through to
            // the item checks.
            if (isAllTowersOnThisView && viewType == GameplayEventViewType.First)
            {
                ShowOnlyTitle(allTowersString);
                return;
            }

            if (isAllObstaclesOnThisView)
            {
               // All items gets its own title when no tower is on sale, or on the Second view
               // where items belong.
               if(!isSomeTowersOnThisView || viewType == GameplayEventViewType.Second)
               {
                    ShowOnlyTitle(allObstaclesString);
                    return;
               }
            }

            // With some towers and the First view, the towers list is shown; the item check below
            // then skips, since it needs no towers or the Second view.
            if (isSomeTowersOnThisView && viewType == GameplayEventViewType.First)
            {
                ShowTitleWithList(someTowersString, true, model);
            }

            if (isSomeObstaclesOnThisView)
            {
                // This condition and the tower one above never both hold, so at most one titled
                // list is shown.
                if(!isSomeTowersOnThisView || viewType == GameplayEventViewType.Second)
                {
                     ShowTitleWithList(someObstaclesString, false, model);
                }
            }
        }

        private void ShowOnlyTitle(string titleString)
        {
            allItemsText.gameObject.SetActive(true);
            allItemsText.text = titleString;
        }

        private void ShowTitleWithList(string titleString, bool isTowers, DefenseItemsSaleGameplayEvent model)
        {
            itemsTypeTitleText.gameObject.SetActive(true);
            itemsListText.gameObject.SetActive(true);

            itemsTypeTitleText.text = titleString;
            
            itemsListText.text = isTowers ? GetItemListString(model.saleTowers) : GetItemListString(model.saleItems);
        }

        /// <summary>
        /// Joins the names of entries whose value is true with ", ", in the dictionary's
        /// enumeration order: {A:true, B:false, C:true} gives "A, C". No entry true gives an empty
        /// string.
        /// </summary>
        private string GetItemListString(Dictionary<TowerType, bool> saleTowers)
        {
            var sb = new StringBuilder(50);

            foreach(var item in saleTowers)
            {
                if(item.Value)
                {
                    if(sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(item.Key.GetLocalizedTower());
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same joining rule as the tower overload, for power items, using their localized item
        /// names.
        /// </summary>
        private string GetItemListString(Dictionary<PowerItemId, bool> saleItems)
        {
            var sb = new StringBuilder(50);

            foreach(var item in saleItems)
            {
                if(item.Value)
                {
                    if(sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    sb.Append(item.Key.GetLocalizedPowerItem());
                }
            }

            return sb.ToString();
        }

    }
}
