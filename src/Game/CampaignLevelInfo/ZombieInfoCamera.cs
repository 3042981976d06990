using UnityEngine;

namespace LORRETEC.Game.CampaignLevelInfo
{
    /// <summary>
    /// A camera that renders one zombie model, placed under zombieHolder in front of it, into its
    /// own RenderTexture for the level info list.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class ZombieInfoCamera : MonoBehaviour
    {
        public Transform zombieHolder;
        public int textureWidth = 512;
        public int textureHeight = 512;

        private UnityEngine.Camera cachedCamera;
        private GameObject zombieModel;

        public RenderTexture RenderTexture { get; private set; }

        private void Awake()
        {
            cachedCamera = GetComponent<UnityEngine.Camera>();
        }

        public void ShowZombie(GameObject zombiePrefab)
        {
            if (zombieModel != null)
            {
                Destroy(zombieModel);
            }

            zombieModel = Instantiate(zombiePrefab, zombieHolder, false);

            if (RenderTexture == null)
            {
                RenderTexture = new RenderTexture(textureWidth, textureHeight, 16);
                cachedCamera.targetTexture = RenderTexture;
            }
        }

        public void SetRendering(bool rendering)
        {
            cachedCamera.enabled = rendering;
        }
    }
}
