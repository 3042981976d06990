using UnityEngine;

namespace LORRETEC.Game.CampaignLevelInfo
{
    /// <summary>
    /// One zombie of the level info list: its rendered model and localized texts.
    /// </summary>
    public class ZombieInfoViewModel
    {
        public RenderTexture renderTexture;
        public string zombieTitle;
        public string zombieDescription;
    }
}
