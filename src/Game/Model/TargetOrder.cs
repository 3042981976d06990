/*
 * Tower target orders; First is another name for Closest, same value.
 */
namespace LORRETEC.Game.Model
{
    public enum TargetOrder
    {
        Closest,
        First = Closest,
        Strongest,
        Weakest
    }
}
