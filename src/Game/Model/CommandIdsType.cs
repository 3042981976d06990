/*
 * Command ids, numbered from zero in the order they are listed here.
 */
namespace LORRETEC.Game.Model
{
    public enum CommandIdsType
    {
        HealthpackCommand,
        SchoolBellCommand,
        TowerPower1Command,
        TowerPower2Command,
        TowerPower3Command,
        MusicDefenseItemCommand
    }
}
