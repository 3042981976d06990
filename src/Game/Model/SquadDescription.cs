/*
 * One squad: a start delay and the list of enemy descriptors it holds, whose counts
 * WaveDescription.GetZombiesCount adds up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class SquadDescription
    {
        public float squadStartDelay;
        public List<EnemyDescriptor> enemies;
    }
}
