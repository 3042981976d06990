/*
 * Pairs a path with the first wave number it applies from and the largest offset allowed from it.
 */
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class LevelPathDescriptor
    {
        public UnitsPath path;

        public int minWaveNumber;

        public float maxPathOffset;
    }
}
