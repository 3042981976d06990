using UnityEngine;
using LORRETEC.Core.Models;

namespace LORRETEC.Game.Model
{
    public class CarePackage
    {
        // Type of package, description, period of appearance and other content
        // Refer to CarePackageDescriptor to see all available fields
        public CarePackageDescriptor descriptor;

        // Turns to true once player redeemed experience or gold
        // Continue counting until reward is redeemed
        public bool isRedeemed;

        // Size of experience reward for the moment of period/wave starts
        // Increase with period
        public float currentExperienceRewardValue;

        // Size of gold reward for the moment of period/wave starts
        // Increase with period
        public float currentGoldRewardValue;

        // Current health reward, can be affected by skills
        public float currentHealthRewardValue;

        // Accumulated experience added every wave on top of current value if reward untapped
        public float accumulatedExperienceRewardValue;

        // Accumulated gold added every wave on top of current value if reward untapped
        public float accumulatedGoldRewardValue;

        // Selected shop item by user
        public CarePackageRewardType selectedShopItem;

        // Return full experience reward for the moment to redeem package
        public int GetFullExperienceReward()
        {
            return Mathf.RoundToInt(currentExperienceRewardValue + accumulatedExperienceRewardValue);
        }

        // Return full gold reward for the moment to redeem package
        public int GetFullGoldRewar()
        {
            return Mathf.RoundToInt(currentGoldRewardValue + accumulatedGoldRewardValue);
        }

        // Return health reward
        public int GetFullHealthRewar()
        {
            return Mathf.RoundToInt(currentHealthRewardValue);
        }

        // Increase reward values
        // Should be called every wave
        public void Upgrade(bool isNewPeriod)
        {
            if (isNewPeriod)
            {
                if (isRedeemed)
                {
                    // Increase current reward value
                    currentExperienceRewardValue += currentExperienceRewardValue * descriptor.updateExperienceRewardPercentPerRoundPeriod / 100f;
                    currentGoldRewardValue += currentGoldRewardValue * descriptor.updateGoldRewardPercentPerRoundPeriod / 100f;
                }
                else
                {
                    // Drop accumulation
                    accumulatedExperienceRewardValue = 0f;
                    accumulatedGoldRewardValue = 0f;
                }

                // Drop redeemed status
                isRedeemed = false;
            }
            else
            {
                // Check if redeemed
                if (isRedeemed == false)
                {
                    // Increase current reward value
                    accumulatedExperienceRewardValue += descriptor.updateExperienceRewardPerRound;
                    accumulatedGoldRewardValue += descriptor.updateGoldRewardPerRound;
                }
            }
        }
    }
}
