using UnityEngine;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class CampaignLevelInfoSceneSettings
    {
        [System.Serializable]
        public class LevelInfoItem
        {
            // - The list fo enemies that will be spawned withing the level - #
            public EnemyIdType[] enemies;
        }

        // - The list of available levels and their Information - #
        public LevelInfoItem[] levels;
    }
}
