using System;
using System.Linq;
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class WaveDescription
    {
        // The number of wave
        public int waveNumber;

        // Enemy groups will spawn via queue, every enemy group has precalculated path and stats
        public WavePathQueueDescription[] pathQueues;

        // Distance between units in group which comes from the path queue generator
        public float averageDistanceBetweenEnemiesInGroup;

        public int GetZombiesCount()
        {
            if (pathQueues == null) return 0;

            return pathQueues.Sum(p => p.squads.Sum(s => s.enemies.Count));
        }
    }
}
