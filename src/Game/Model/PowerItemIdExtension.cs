/*
 * Maps each power item id to its localized title through the I2 Localization ScriptLocalization
 * accessors, as an extension method callable on a PowerItemId value.
 */
using I2.Loc;

namespace LORRETEC.Game.Model
{
   public static class PowerItemIdExtension
    {
        /// <summary>
        /// Each of the nine cases returns at once, so their order does not matter, and each id has
        /// exactly one title term.
        /// </summary>
        public static string GetLocalizedPowerItem(this PowerItemId item)
        {
            switch (item)
            {
                case PowerItemId.ConstructionBarrier:
                    return ScriptLocalization.POWER_ITEM_TITLE_CONSTRUCTION_BARRIER;

                case PowerItemId.DeskBarrier:
                    return ScriptLocalization.POWER_ITEM_TITLE_DESK_BARRIER;

                case PowerItemId.Glue:
                    return ScriptLocalization.POWER_ITEM_TITLE_GLUE;

                case PowerItemId.Mud:
                    return ScriptLocalization.POWER_ITEM_TITLE_MUD;

                case PowerItemId.SchoolBell:
                    return ScriptLocalization.POWER_ITEM_TITLE_SCHOOL_BELL;

                case PowerItemId.ThumbtackDropstacle:
                    return ScriptLocalization.POWER_ITEM_TITLE_THUMBTACK_DROPSTACLE;

                case PowerItemId.TowerPower1Item:
                    return ScriptLocalization.POWER_ITEM_TITLE_TOWER_POWER1_ITEM;

                case PowerItemId.TowerPower2Item:
                    return ScriptLocalization.POWER_ITEM_TITLE_TOWER_POWER2_ITEM;

                case PowerItemId.TowerPower3Item:
                    return ScriptLocalization.POWER_ITEM_TITLE_TOWER_POWER3_ITEM;
            }

            // Any id with no case here yields an empty string rather than an exception, so callers
            // get a blank title instead of an error.
            return string.Empty;
        }
    }
}
