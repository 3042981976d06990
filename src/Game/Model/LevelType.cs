/*
 * Level kinds as bits, so one value can mean outdoor and indoor.
 */
using System;

namespace LORRETEC.Game.Model
{
    [Flags]
    public enum LevelType
    {
        OutdoorLevel = 1,
        IndoorLevel = 2
    }
}
