/*
 * Difficulty levels as single bits, so one value can combine several.
 */
using System;

namespace LORRETEC.Core.Models
{
    [Flags]
    public enum GameDifficultyType
    {
        Easy = 1,
        Normal = 2,
        Hard = 4,
        ZombiED = 8
    }
}
