using System;
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.CampaignLevelInfo
{
    /// <summary>
    /// The zombie models shown on the level info scene, one for each enemy id.
    /// </summary>
    public class ZombieInfoStorage : MonoBehaviour
    {
        [Serializable]
        public class ZombieInfoItem
        {
            public EnemyIdType enemyId;
            public GameObject zombiePrefab;
        }

        public ZombieInfoItem[] zombies;

        public GameObject GetZombiePrefab(EnemyIdType enemyId)
        {
            for (int i = 0; i < zombies.Length; i++)
            {
                if (zombies[i].enemyId == enemyId)
                {
                    return zombies[i].zombiePrefab;
                }
            }

            return null;
        }
    }
}
