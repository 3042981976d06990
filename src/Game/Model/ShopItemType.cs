namespace LORRETEC.Game.Model
{
    /// <summary>
    /// The shop lists items by this value, highest first: backpack, towers, then items.
    /// </summary>
    public enum ShopItemType
    {
        ItemUsable,
        ItemMapObject,
        ItemDraggable = ItemMapObject,
        Tower,
        PlayerBackpack
    }
}
