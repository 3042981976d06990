/*
 * Maps level numbers to scene names for survival and campaign modes. Both lists use the same
 * thirteen scenes in different orders, so a level number means a different map in each mode; only
 * levels 3 and 13 point to the same scene in both. Numbers outside 1 to 13 give string.Empty
 * rather than an error.
 */
namespace LORRETEC.Core.Models
{
    public static class SceneNames
    {
        /// <summary>
        /// Scenes outside the level lists: start-up, main menu and the campaign level info screen.
        /// </summary>
        public const string INITIAL = "Initial";
        public const string MAIN = "MainMenu";
        public const string CAMPAIGN_LEVEL_INFO = "CampaignLevelInfo";

        /// <summary>
        /// Survival order: level 1 is NorthEastParkingLot, which is level 2 in the campaign.
        /// </summary>
        public const string SURVIVAL_LEVEL_1 = "NorthEastParkingLot";
        public const string SURVIVAL_LEVEL_2 = "Auditorium";
        public const string SURVIVAL_LEVEL_3 = "BaseballField";
        public const string SURVIVAL_LEVEL_4 = "FineArts_Building";
        public const string SURVIVAL_LEVEL_5 = "SouthEastParkingLot";
        public const string SURVIVAL_LEVEL_6 = "Gymnasium";
        public const string SURVIVAL_LEVEL_7 = "ScienceLab";
        public const string SURVIVAL_LEVEL_8 = "Cafeteria";
        public const string SURVIVAL_LEVEL_9 = "StudentParkingLot";
        public const string SURVIVAL_LEVEL_10 = "Library";
        public const string SURVIVAL_LEVEL_11 = "EducationBuilding";
        public const string SURVIVAL_LEVEL_12 = "FacultyParkingLot";
        public const string SURVIVAL_LEVEL_13 = "Stadium";

        /// <summary>
        /// Campaign order. Adding a level means extending this list, the switch in
        /// GetLevelSceneNameForCampaign and MAX_CAMPAIGN_LEVEL together.
        /// </summary>
        public const string CAMPAIGN_LEVEL_1 = "SouthEastParkingLot";
        public const string CAMPAIGN_LEVEL_2 = "NorthEastParkingLot";
        public const string CAMPAIGN_LEVEL_3 = "BaseballField";
        public const string CAMPAIGN_LEVEL_4 = "ScienceLab";
        public const string CAMPAIGN_LEVEL_5 = "Gymnasium";
        public const string CAMPAIGN_LEVEL_6 = "StudentParkingLot";
        public const string CAMPAIGN_LEVEL_7 = "Library";
        public const string CAMPAIGN_LEVEL_8 = "FineArts_Building";
        public const string CAMPAIGN_LEVEL_9 = "Auditorium";
        public const string CAMPAIGN_LEVEL_10 = "FacultyParkingLot";
        public const string CAMPAIGN_LEVEL_11 = "EducationBuilding";
        public const string CAMPAIGN_LEVEL_12 = "Cafeteria";
        public const string CAMPAIGN_LEVEL_13 = "Stadium";

        /// <summary>
        /// Equals the number of campaign cases in GetLevelSceneNameForCampaign.
        /// </summary>
        public const int MAX_CAMPAIGN_LEVEL = 13;

        /// <summary>
        /// Survival level 5 gives SouthEastParkingLot, while campaign level 5 gives Gymnasium.
        /// Level 0 or 14 gives string.Empty, so callers check for it before loading.
        /// </summary>
        public static string GetLevelSceneNameForSurvival(int level)
        {
            switch (level)
            {
                case 1:
                    return SURVIVAL_LEVEL_1;
                case 2:
                    return SURVIVAL_LEVEL_2;
                case 3:
                    return SURVIVAL_LEVEL_3;
                case 4:
                    return SURVIVAL_LEVEL_4;
                case 5:
                    return SURVIVAL_LEVEL_5;
                case 6:
                    return SURVIVAL_LEVEL_6;
                case 7:
                    return SURVIVAL_LEVEL_7;
                case 8:
                    return SURVIVAL_LEVEL_8;
                case 9:
                    return SURVIVAL_LEVEL_9;
                case 10:
                    return SURVIVAL_LEVEL_10;
                case 11:
                    return SURVIVAL_LEVEL_11;
                case 12:
                    return SURVIVAL_LEVEL_12;
                case 13:
                    return SURVIVAL_LEVEL_13;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Campaign mapping, with the same empty-string result for levels outside 1 to 13.
        /// </summary>
        public static string GetLevelSceneNameForCampaign(int level)
        {
            switch (level)
            {
                case 1:
                    return CAMPAIGN_LEVEL_1;
                case 2:
                    return CAMPAIGN_LEVEL_2;
                case 3:
                    return CAMPAIGN_LEVEL_3;
                case 4:
                    return CAMPAIGN_LEVEL_4;
                case 5:
                    return CAMPAIGN_LEVEL_5;
                case 6:
                    return CAMPAIGN_LEVEL_6;
                case 7:
                    return CAMPAIGN_LEVEL_7;
                case 8:
                    return CAMPAIGN_LEVEL_8;
                case 9:
                    return CAMPAIGN_LEVEL_9;
                case 10:
                    return CAMPAIGN_LEVEL_10;
                case 11:
                    return CAMPAIGN_LEVEL_11;
                case 12:
                    return CAMPAIGN_LEVEL_12;
                case 13:
                    return CAMPAIGN_LEVEL_13;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the scene name of level 13, not a number; MAX_CAMPAIGN_LEVEL holds the number.
        /// </summary>
        public static string GetLastCampaignLevel()
        {
            return CAMPAIGN_LEVEL_13;
        }
    }
}
