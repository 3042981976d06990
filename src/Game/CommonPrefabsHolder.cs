/*
 * Holds prefab, effect and sprite references assigned in the editor; other code, such as the music
 * item command, reads them to spawn shared effects.
 */
using UnityEngine;
using LORRETEC.Game.Effects;
using LORRETEC.Ui.Scene;

namespace LORRETEC.Game
{
	public class CommonPrefabsHolder: MonoBehaviour
	{
        /// <summary>
        /// Equals the class name, "CommonPrefabsHolder", fixed at compile time by nameof.
        /// </summary>
        public static readonly string ResourcePath = nameof(CommonPrefabsHolder);
        public UnitHealthBar unitHealthBarPrefab;
        public Grave graveVfxPrefab;
        public Grave goldenGraveVfxPrefab;
        public ElectricHitVfx electricHitVfxPrefab;
        public GlobalParticleSystem graveGlobalParticleSystem;
        public GraveReward graveRewardPrefab;
        public Sprite playerBackpackSprite;
        public GlobalParticleSystem lacrosseHitGlobalParticleSystem;
        public LacrosseBeakerGround lacrosseBeakerGroundPrefab;
        public SmokePuffsVfx smokePuffsVfx;
        public MusicDefenseItemSequence musicDefenseItemSequence;
    }
}
