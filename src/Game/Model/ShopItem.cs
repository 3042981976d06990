using UnityEngine;

namespace LORRETEC.Game.Model
{
    public class ShopItem
    {
        public ShopItemCustomViewId customView;
        public Sprite sprite;
        public int price;
        // Для цен, отображающихся в зачеркнутом варианте. Если предыдущей цены нет, то ставить -1
        public int previousPrice;
        public ShopItemStatusType status;
        // Тип предмета, нужный для фильтрации предметов при покупке в магазине
        public ShopItemType itemType;
        // Свойство для хранения ScriptableObject-а предмета, необходимое при расчётах цен
        public ScriptableObject itemScriptableObject;
    }
}
