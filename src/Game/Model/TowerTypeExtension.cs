/*
 * Maps each tower type to its localized title, as an extension method on TowerType.
 */
using I2.Loc;

namespace LORRETEC.Game.Model
{
    public static class TowerTypeExtension
    {
        public static string GetLocalizedTower(this TowerType tower)
        {
            switch (tower)
            {
                case TowerType.Cell:
                    return ScriptLocalization.TOWER_TITLE_CELL;

                case TowerType.Coffee:
                    return ScriptLocalization.TOWER_TITLE_COFFEE;

                case TowerType.Electric:
                    return ScriptLocalization.TOWER_TITLE_ELECTRIC;

                case TowerType.Beaker:
                    return ScriptLocalization.TOWER_TITLE_BEAKER;

                case TowerType.Laser:
                    return ScriptLocalization.TOWER_TITLE_LASER;

                case TowerType.Pencil:
                    return ScriptLocalization.TOWER_TITLE_PENCIL;

                case TowerType.Soda:
                    return ScriptLocalization.TOWER_TITLE_SODA;

                case TowerType.Tack:
                    return ScriptLocalization.TOWER_TITLE_TACK;

                // PVC takes its title from the TOWER_TITLE_TENNIS term rather than a term named
                // after PVC.
                case TowerType.PVC:
                    return ScriptLocalization.TOWER_TITLE_TENNIS;
            }

            // A tower type with no case here gets an empty string.
            return string.Empty;
        }
    }
}
