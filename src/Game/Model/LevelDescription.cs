/*
 * Per-level configuration split into survival and campaign halves. Each half has its own wave
 * generator, care package holder, health bar size, start gold, experience rate and enemy health
 * bonus per difficulty. The extension methods pick the right field for a difficulty and game mode,
 * and any mode other than Campaign reads the survival fields. A difficulty outside the four named
 * cases falls back to the Easy values, except in the health multiplier, which falls back to no
 * bonus.
 */
using UnityEngine;
using LORRETEC.Core.Models;
using LORRETEC.Game.LevelControl;


namespace LORRETEC.Game.Model
{
    [System.Serializable]
    public class LevelDescription
    {
        public SurvivalWaveDescriptionGenerator waveGeneratorSurvival;
        public LevelCarePackagesHolder carePackagesSurvival;
        public CampaignWaveDescriptionGenerator waveGeneratorCampaign;
        public LevelCarePackagesHolder carePackagesCampaign;
        [Header("Survival mode")]
        public int healthBarValueSurvival = 100;
        public int startGoldEasySurvival = 750;
        public int startGoldNormalSurvival = 750;
        public int startGoldHardSurvival = 750;
        public int startGoldZombiedSurvival = 750;
        public float experiencePerWaveEasySurvival = 1.0f;
        public float experiencePerWaveNormalSurvival = 1.1f;        
        public float experiencePerWaveHardSurvival = 1.25f;
        public float experiencePerWaveZombiedSurvival = 1.5f;
        /// <summary>
        /// Extra enemy health in percent over the base for Normal, Hard and ZombiED; Easy has no
        /// field and never gets a bonus. The Range attribute constrains these only in the
        /// inspector.
        /// </summary>
        [Range(0f,200f)] public float normalEnemyHealthPercentSurvival = 10f;
        [Range(0f, 200f)] public float hardEnemyHealthPercentSurvival = 25f;
        [Range(0f, 200f)] public float zombiedEnemyHealthPercentSurvival = 50f;

        [Header("Campaign mode")]
        public int healthBarValueCampaign = 100;
        public int startGoldEasyCampaign = 750;
        public int startGoldNormalCampaign = 750;
        public int startGoldHardCampaign = 750;
        public int startGoldZombiedCampaign = 750;
        public float experiencePerWaveEasyCampaign = 1.0f;
        public float experiencePerWaveNormalCampaign = 1.1f;
        public float experiencePerWaveHardCampaign = 1.25f;
        public float experiencePerWaveZombiedCampaign = 1.5f;
        [Range(0f, 200f)] public float normalEnemyHealthPercentCampaign = 10f;
        [Range(0f, 200f)] public float hardEnemyHealthPercentCampaign = 25f;
        [Range(0f, 200f)] public float zombiedEnemyHealthPercentCampaign = 50f;
    }

    public static class LevelDescriptionExtensions
    {
        /// <summary>
        /// Picks the campaign or survival amount for the difficulty; with the default values every
        /// case yields 750.
        /// </summary>
        public static int GetStartGold(this LevelDescription levelDescription, GameDifficultyType difficulty, GameModeType gameMode)
        {
            bool isCampaign = gameMode == GameModeType.Campaign;
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return isCampaign ? levelDescription.startGoldEasyCampaign : levelDescription.startGoldEasySurvival;
                case GameDifficultyType.Normal:
                    return isCampaign ? levelDescription.startGoldNormalCampaign : levelDescription.startGoldNormalSurvival;
                case GameDifficultyType.Hard:
                    return isCampaign ? levelDescription.startGoldHardCampaign : levelDescription.startGoldHardSurvival;
                case GameDifficultyType.ZombiED:
                    return isCampaign ? levelDescription.startGoldZombiedCampaign : levelDescription.startGoldZombiedSurvival;
            }

            // Reached only when difficulty matches none of the four cases, such as a combined
            // flags value, and then uses the Easy amount.
            return isCampaign ? levelDescription.startGoldEasyCampaign : levelDescription.startGoldEasySurvival;
        }

        /// <summary>
        /// Uses the same selection as GetStartGold; the defaults run 1.0, 1.1, 1.25 and 1.5 from
        /// Easy to ZombiED.
        /// </summary>
        public static float GetExperiencePerWave(this LevelDescription levelDescription, GameDifficultyType difficulty, GameModeType gameMode)
        {
            bool isCampaign = gameMode == GameModeType.Campaign;
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return isCampaign ? levelDescription.experiencePerWaveEasyCampaign : levelDescription.experiencePerWaveEasySurvival;
                case GameDifficultyType.Normal:
                    return isCampaign ? levelDescription.experiencePerWaveNormalCampaign : levelDescription.experiencePerWaveNormalSurvival;
                case GameDifficultyType.Hard:
                    return isCampaign ? levelDescription.experiencePerWaveHardCampaign : levelDescription.experiencePerWaveHardSurvival;
                case GameDifficultyType.ZombiED:
                    return isCampaign ? levelDescription.experiencePerWaveZombiedCampaign : levelDescription.experiencePerWaveZombiedSurvival;
            }

            return isCampaign ? levelDescription.experiencePerWaveEasyCampaign : levelDescription.experiencePerWaveEasySurvival;
        }

        /// <summary>
        /// Turns the difficulty's percent into a factor of 1 + percent / 100. Example: Hard
        /// survival at the default 25 gives 1.25. Easy, or any difficulty without a case, leaves
        /// value at 0 and gives exactly 1.
        /// </summary>
        public static float GetEnemyHealthMultiplier(this LevelDescription levelDescription, GameDifficultyType difficulty, GameModeType gameMode)
        {
            bool isCampaign = gameMode == GameModeType.Campaign;
            var value = 0f;
            switch (difficulty)
            {
                case GameDifficultyType.Normal:
                    value = isCampaign ? levelDescription.normalEnemyHealthPercentCampaign : levelDescription.normalEnemyHealthPercentSurvival;
                    break;
                case GameDifficultyType.Hard:
                    value = isCampaign ? levelDescription.hardEnemyHealthPercentCampaign : levelDescription.hardEnemyHealthPercentSurvival;
                    break;
                case GameDifficultyType.ZombiED:
                    value = isCampaign ? levelDescription.zombiedEnemyHealthPercentCampaign : levelDescription.zombiedEnemyHealthPercentSurvival;
                    break;
            }
            return 1 + value / 100f;
        }

        /// <summary>
        /// Returns the mode's care package descriptors whose availableOnDifficulty flags share a
        /// bit with difficulty, keeping their original order, so a descriptor marked Easy and Hard
        /// is returned for either. A null array gives null, while no matches give an empty array,
        /// so callers must handle both.
        /// </summary>
        public static CarePackageDescriptor[] GetCarePackageDescriptors(this LevelDescription levelDescription, GameDifficultyType difficulty, GameModeType mode)
        {
            var descriptors = GetCarePackagesHolder(levelDescription, mode).carePackages;
            if (descriptors == null)
            {
                return null;
            }

            // Capacity is the full array length because every descriptor could match.
            var availableDescriptors = new System.Collections.Generic.List<CarePackageDescriptor>(descriptors.Length);
            for (var i = 0; i < descriptors.Length; i++)
            {
                // Check if cells available for current difficulty - Use bitwise comparison since the enum is treated as flags (combianation of options)
                if ((descriptors[i].availableOnDifficulty & difficulty) != 0)
                {
                    availableDescriptors.Add(descriptors[i]);
                }
            }

            return availableDescriptors.ToArray();
        }

        /// <summary>
        /// Reads the number of rounds in a care package period for the difficulty from the mode's
        /// holder, with the same Easy fallback as the other lookups.
        /// </summary>
        public static int GetNumberOfRoundsInPeriod(this LevelDescription levelDescription, GameDifficultyType difficulty, GameModeType mode)
        {
            var holder = GetCarePackagesHolder(levelDescription, mode);
            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    return holder.numberOfRoundsInPeriodEasy;
                case GameDifficultyType.Normal:
                    return holder.numberOfRoundsInPeriodNormal;
                case GameDifficultyType.Hard:
                    return holder.numberOfRoundsInPeriodHard;
                case GameDifficultyType.ZombiED:
                    return holder.numberOfRoundsInPeriodZombiED;
            }

            return holder.numberOfRoundsInPeriodEasy;
        }

        public static int GetHealthBarValue(this LevelDescription levelDescription, GameModeType mode)
        {
            return mode == GameModeType.Campaign ? levelDescription.healthBarValueCampaign : levelDescription.healthBarValueSurvival;
        }

        /// <summary>
        /// Single place deciding which holder a mode uses, shared by the descriptor and period
        /// lookups so they always agree on campaign versus survival.
        /// </summary>
        private static LevelCarePackagesHolder GetCarePackagesHolder(this LevelDescription levelDescription, GameModeType mode)
        {
            return mode == GameModeType.Campaign ? levelDescription.carePackagesCampaign : levelDescription.carePackagesSurvival;
        }
    }
}
