/*
 * Lists the per-enemy-type descriptors that together make up one campaign wave.
 */
using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class CampaignWaveDescriptor
    {
        public CampaignEnemyDescriptor[] enemies;
    }
}
