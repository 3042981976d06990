/*
 * Main menu states; FullRoom, the zero value, is the default one.
 */
namespace LORRETEC.Game.Model
{
    public enum MainMenuStatesType
    {
        FullRoom,
        LevelSelection,
        PlayerStats,
        Settings,
        FilingCabinet,
        Inventory,
        Notifications
    }
}
