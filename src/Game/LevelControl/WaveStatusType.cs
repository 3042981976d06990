/*
 * Wave states; Ready is the zero value and so the default.
 */
namespace LORRETEC.Game.LevelControl
{
    public enum WaveStatusType
    {
        Ready,
        SpawningInProgress,
        ZombiesAreAlive
    }
}
