/*
 * Defense item kinds: a whole-level effect or an object on the map.
 */
namespace LORRETEC.Game.Model
{
    public enum DefenseItemType
    {
        WholeLevelEffect,
        MapObject
    }
}
