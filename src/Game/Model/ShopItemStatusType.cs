/*
 * Shop item states; NotAvailible, the zero value, is the default one.
 */
namespace LORRETEC.Game.Model
{
    public enum ShopItemStatusType
    {
        NotAvailible,
        СanBePurchased,
        ConfirmPurchasing,
        Purchased
    }
}
