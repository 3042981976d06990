/*
 * Describes a shop sale on chosen towers and power items, taking off either a fraction of the
 * price or a flat amount. While the event is not active, prices pass through unchanged. Otherwise
 * each lookup checks the per-type flag and applies ModifyPrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [Serializable]
    public class DefenseItemsSaleGameplayEvent : BaseGameplayEvent
    {
        public Dictionary<TowerType, bool> saleTowers;
        public Dictionary<PowerItemId, bool> saleItems;
        public float value;
        public SaleValueOffType valueType;

        public enum SaleValueOffType
        {
            Percent,
            Value
        }

        public int GetShopItemPrice(TowerType towerType, int initialPrice)
        {
            if (!IsActive) return initialPrice;
            // Every tower type asked about must have an entry in saleTowers, or the dictionary
            // lookup throws. The same holds for item ids in the overload below.
            return saleTowers[towerType] ? ModifyPrice(initialPrice) : initialPrice;
        }

        public int GetShopItemPrice(PowerItemId itemId, int initialPrice)
        {
            if (!IsActive) return initialPrice;
            return saleItems[itemId] ? ModifyPrice(initialPrice) : initialPrice;
        }

        /// <summary>
        /// All returns true for an empty dictionary, while the Any checks below return false for
        /// one.
        /// </summary>
        public bool IsAllTowersOnSale()
        {
            return saleTowers.All(t => t.Value);
        }

        public bool IsAllItemsOnSale()
        {
            return saleItems.All(i => i.Value);
        }

        public bool IsAnyTowerOnSale()
        {
            return saleTowers.Any(t => t.Value);
        }

        public bool IsAnyItemOnSale()
        {
            return saleItems.Any(t => t.Value);
        }

        /// <summary>
        /// Both catalogs fully on sale gives First, some of each on sale gives Second, and a sale
        /// on only one side gives First.
        /// </summary>
        public override GameplayEventViewType GetMaxView()
        {
            bool allTowers = IsAllTowersOnSale();
            bool allItems = IsAllItemsOnSale();
            bool towerSale = IsAnyTowerOnSale();
            bool itemSale = IsAnyItemOnSale();

            if (allTowers && allItems)
            {
                return GameplayEventViewType.First;
            }

            if (towerSale && itemSale)
            {
                return GameplayEventViewType.Second;
            }

            return GameplayEventViewType.First;
        }

        public override void PrintToLog()
        {
            Debug.Log("DefenseItemsSaleGameplayEvent.PrintToLog()");
            Debug.Log("expirationTime:" + expirationTime.ToString());
            Debug.Log("value:"+value);
            Debug.Log("valueType:" + valueType);
            Debug.Log("saleTowers:"+ string.Join(";", saleTowers.Select(x => x.Key + "=" + x.Value).ToArray()));
            Debug.Log("saleItems:"+ string.Join(";",saleItems.Select(x => x.Key + "=" + x.Value).ToArray()));
            base.PrintToLog();
        }

        /// <summary>
        /// Percent treats value as a fraction, so 150 with 0.2 gives 150 - 30 = 120. Value
        /// subtracts a flat amount, so 150 with 40 gives 110. Results are rounded and floored at 0,
        /// so 30 with 50 off gives 0.
        /// </summary>
        int ModifyPrice(int initialPrice)
        {
            if (valueType == SaleValueOffType.Percent)
            {
                return Mathf.Max(0, Mathf.RoundToInt(initialPrice - (initialPrice * value)));
            }
            return Mathf.Max(0, Mathf.RoundToInt(initialPrice - value));
        }
    }
}
