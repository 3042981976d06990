using UnityEngine;
using LORRETEC.Core.Models;

namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class CarePackageDescriptor
    {
        // Start exprience current value which will be retrieved to player after tap
        public float experienceRewardValue;

        // Start gold current value which will be retrieved to player after tap
        public float goldRewardValue;

        // Start health value which will be retrieved to player after tap
        public float healthRewardValue;

        // Experience reward increment per round
        public float updateExperienceRewardPerRound;

        // Gold reward increment per round
        public float updateGoldRewardPerRound;

        // Experience reward increment per round as percent value of the current wrard
        // Means for example 100 exp start, 100 exp after first round and will be increased 20% - 120 exp after second round (at the moment reward will be redeemed)
        public float updateExperienceRewardPercentPerRoundPeriod;

        // Experience reward increment per round as percent value of the current wrard
        // Means for example 100 gold start, 100 gold after first round and will be increased 30% - 130 gold after second round (at the moment reward will be redeemed)
        public float updateGoldRewardPercentPerRoundPeriod;

        [EnumFlag]
        // Package can be retrieved only on predefined difficulties
        public GameDifficultyType availableOnDifficulty = GameDifficultyType.Easy;
    }
}
