/*
 * The two game modes; Campaign is the zero value, so the default.
 */
namespace LORRETEC.Core.Models
{
    public enum GameModeType
    {
        Campaign,
        Survival
    }
}
