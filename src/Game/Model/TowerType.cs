/*
 * Tower kinds numbered from zero; Pencil is the default, ten in all.
 */
namespace LORRETEC.Game.Model
{
    public enum TowerType
    {
        Pencil,
        Soda,
        Electric,
        Laser,
        Coffee,
        Glue,
        Beaker,
        Cell,
        PVC,
        Tack
    }
}
