/*
 * Game clock states; Paused is another name for Pause, same value.
 */
namespace LORRETEC.Core.Models
{
    public enum GameTimeType
    {
        Normal,
        Pause,
        SpeedUp2,
        Paused = Pause
    }
}
