/*
 * Custom shop item views; None, set to zero, is the only value.
 */
namespace LORRETEC.Game.Model
{
    public enum ShopItemCustomViewId
    {
        None = 0
    }
}
