/*
 * Turns a difficulty into its display text, using one ScriptLocalization term from I2 Localization
 * for each known difficulty.
 */
using I2.Loc;

namespace LORRETEC.Core.Models
{
    public static class GameDifficultyTypeExtension
    {
        public static string GetLocalization(this GameDifficultyType difficulty)
        {
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return ScriptLocalization.DIFFICULTY_EASY;
                case GameDifficultyType.Normal:
                    return ScriptLocalization.DIFFICULTY_NORMAL;
                case GameDifficultyType.Hard:
                    return ScriptLocalization.DIFFICULTY_HARD;
                case GameDifficultyType.ZombiED:
                    return ScriptLocalization.DIFFICULTY_ZOMBIED;

                // An unlisted value returns an empty string, so the caller shows blank text
                // instead of failing.
                default:
                    return string.Empty;
            }
        }
    }
}
