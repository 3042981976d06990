using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LORRETEC.Game.Model
{
    [Serializable]
    public class WavePathQueueDescription
    {
        // The queue of squads which will spawn on enemy path
        // The order in the queue determines the order of spawning
        public List<SquadDescription> squads;
        // The path which has calculated by path generator
        public UnitsPath path;
        // Maximum shift from path line used for random generation
        public float maxPathOffset;
    }
}
