/*
 * Defines a designer-made asset for one purchasable defense item: its shop price, which level
 * types offer it, three player-level thresholds and three power values. GetItemLevel turns a
 * player level into an item level from 0 to 3 using those thresholds. GetItemPower maps an item
 * level back to one of the three power values, so the two are normally chained.
 */
using UnityEngine;
using LORRETEC.Game;
using LORRETEC.Game.Model;

namespace LORRETEC.ScriptableObjects
{
    [CreateAssetMenu(fileName = "DefenseItemDescriptor", menuName = "LORRETEC/DefenseItemDescriptor")]
    public class DefenseItemDescriptor : ScriptableObject
    {
        /// <summary>
        /// Upper bound of the inspector slider on price; it limits editing in the inspector, not
        /// values assigned from code.
        /// </summary>
        public const int MAX_PRICE = 999;

        public string itemName;
        public PowerItemId powerItemId;

        [Header("Item main settings")] 
        public DefenseItemType itemType;
        public ShopItemCustomViewId showView;
        [Range(0, MAX_PRICE)] public int price;
        [EnumFlag]
        public LevelType availableOnLevels = LevelType.OutdoorLevel | LevelType.IndoorLevel;
        public Sprite itemSprite;
        public bool isFreeFirstTimeOnLevel1 = false;
    
        [Header("Levels settings")]
        public int minPlayerLevelForItemLevel1;
        public int minPlayerLevelForItemLevel2;
        public int minPlayerLevelForItemLevel3;
        public float itemPowerLevel1;
        public float itemPowerLevel2;
        public float itemPowerLevel3;
    
        [Header("WholeLevelEffect settings")]
        public CommandIdsType commandIdsType;

        [Header("MapObject settings")] 
        public MovableShopItem movableShopItemPrefab;
    }

    public static class DefenseItemDescriptorExtension
    {
        /// <summary>
        /// Get defense item level param
        /// </summary>
        public static int GetItemLevel(this DefenseItemDescriptor descriptor, int playerLevel)
        {
            // Thresholds are checked from highest to lowest, so the first match is the best level.
            // With thresholds 1, 5 and 10, player level 7 fails 10, passes 5 and yields 2. If the
            // thresholds are not ascending, a lower level-3 threshold wins over level 2.
            if (playerLevel >= descriptor.minPlayerLevelForItemLevel3)
                return 3;
            
            if (playerLevel >= descriptor.minPlayerLevelForItemLevel2)
                return 2;

            if (playerLevel >= descriptor.minPlayerLevelForItemLevel1)
                return 1;

            // A player below the level-1 threshold gets item level 0.
            return 0;
        }

        /// <summary>
        /// Get defense item power level param
        /// </summary>
        public static float GetItemPower(this DefenseItemDescriptor descriptor, int itemLevel)
        {
            switch (itemLevel)
            {
                case 1:
                    return descriptor.itemPowerLevel1;
                case 2:
                    return descriptor.itemPowerLevel2;
                case 3:
                    return descriptor.itemPowerLevel3;
                // Any other level, including the 0 from GetItemLevel, falls back to the level-1
                // power, so an item below its threshold still has a power value.
                default:
                    return descriptor.itemPowerLevel1;
            }
        }
    }
}
