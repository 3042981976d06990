/*
 * Power item ids numbered from zero, nine values in the listed order.
 */
namespace LORRETEC.Game.Model
{
    public enum PowerItemId
    {
        ConstructionBarrier,
        DeskBarrier,
        Glue,
        Mud,
        SchoolBell,
        ThumbtackDropstacle,
        TowerPower1Item,
        TowerPower2Item,
        TowerPower3Item
    }
}
