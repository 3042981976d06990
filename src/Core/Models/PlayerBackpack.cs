/*
 * Serializable player inventory: gold, health pack count, and the round a pack was used.
 */
using System;
using UnityEngine;

namespace LORRETEC.Core.Models
{
    [System.Serializable()]
    public class PlayerBackpack
    {
        public const int ROUND_EMPTY_VALUE = -1;

        public int gold;
        public int healthPacksCount;
        public int healthPackRoundUsed;
    }
}
