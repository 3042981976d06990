/*
 * Holds audio clips assigned in the Inspector for purchases, health changes, tower placing,
 * upgrading and selling, coin rewards, daily bonuses, tower powers and other interface events; it
 * has no logic, and callers read its public fields directly.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class GameSoundEffectHolder : MonoBehaviour
    {
        /// <summary>
        /// Static name string for locating this holder, readable without an instance.
        /// </summary>
        public static readonly string ResourcePath = "GameSoundEffectHolder";

        public AudioClip purchaseIAP;
        public AudioClip healthFilling;
        public AudioClip loseHealthAudio;
        public AudioClip lowHealthAudio;
        public AudioClip towerGridClickAudio;
        public AudioClip buildTowerAudio;
        public AudioClip removeTowerAudio;
        public AudioClip startPlacingTowerAudio;
        public AudioClip upgradeTowerAudio;
        public AudioClip sellTowerAudio;
        public AudioClip notEnoughMoneyAudio;
        public AudioClip towerFilmClick;
        public AudioClip coinTapRewardAudio;
        public AudioClip dailyBonusCoins;
        public AudioClip dailyBonusXp;
        public AudioClip dailyBonusHealth;
        public AudioClip dailyBonusCollectAll;
        public AudioClip towerPower1;
        public AudioClip towerPower2;
        public AudioClip towerPower3;
        public AudioClip defenseSchoolBell;
        public AudioClip openBackpack;
    }
}
