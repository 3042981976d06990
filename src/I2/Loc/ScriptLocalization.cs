/*
 * Exposes localization terms as static string properties that each perform a translation lookup
 * when read. Every property goes through Get, which forwards its arguments unchanged to
 * LocalizationManager.GetTranslation. The properties therefore always use Get's defaults: RTL
 * fixing on, maxLineLengthForRTL 0, RTL numbers ignored, no parameter substitution, no parameter
 * root and no language override. Nothing is stored between reads, so each access makes a new call.
 * Property names come from the term keys, with spaces and punctuation turned into underscores, but
 * only the quoted key decides which entry is fetched.
 */
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>
        /// Callers that need other settings, such as applyParameters true with a
        /// localParametersRoot, or an overrideLanguage, must call this method directly, because the
        /// properties below take no arguments.
        /// </summary>
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, UnityEngine.GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // Arguments are passed by position in declared order, so reordering parameters in
            // either signature would silently swap the two bools FixForRTL and ignoreRTLnumbers.
            return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
        }

        /// <summary>
        /// The key is passed exactly as written: ADDED_TO_BACKPACK reads the term "ADDED TO
        /// BACKPACK". Renaming the property changes no lookup, while editing the quoted text does.
        /// </summary>
        public static string ADDED_TO_BACKPACK => Get("ADDED TO BACKPACK");

        public static string ALL => Get("ALL");

        /// <summary>
        /// Unlike most keys, this one and its ON partner contain underscores in the key itself, so
        /// the property name equals the key; the same holds for DMG_SEC, TURN_GRIDS_ON_OFF and the
        /// GDPR_ keys.
        /// </summary>
        public static string AUTO_ROUNDS_OFF => Get("AUTO_ROUNDS_OFF");

        public static string AUTO_ROUNDS_ON => Get("AUTO_ROUNDS_ON");

        public static string Additional_Contributions => Get("Additional Contributions");

        public static string Alpha_Testing => Get("Alpha Testing");

        /// <summary>
        /// The question mark in the key appears as the trailing underscore of the property name;
        /// the key keeps the punctuation.
        /// </summary>
        public static string Are_you_sure_you_want_to_reset_all_game_progress_ => Get("Are you sure you want to reset all game progress?");

        public static string Associate_Producer => Get("Associate Producer");

        public static string BACK => Get("BACK");

        public static string BONUS => Get("BONUS");

        public static string Beta_Testing => Get("Beta Testing");

        public static string CAMPAIGN_DESCRIPTION => Get("CAMPAIGN DESCRIPTION");

        public static string CAMPAIGN_MODE_COMPLETE => Get("CAMPAIGN MODE COMPLETE");

        public static string CAMPAIGN_TITLE => Get("CAMPAIGN TITLE");

        public static string CHANGE => Get("CHANGE");

        public static string CLAIM => Get("CLAIM");

        public static string CLAIMED => Get("CLAIMED");

        public static string CLEARED => Get("CLEARED");

        public static string CLOSEST => Get("CLOSEST");

        public static string COIN_BANK => Get("COIN BANK");

        public static string COLLECT => Get("COLLECT");

        public static string CONFIRM => Get("CONFIRM");

        public static string CONGRATS => Get("CONGRATS");

        public static string CONTINUE => Get("CONTINUE");

        public static string CONTROLS_ROUND_SPEED => Get("CONTROLS ROUND SPEED");

        public static string CREDITS => Get("CREDITS");

        public static string Created_By => Get("Created By");

        public static string Current_Round => Get("Current Round");

        public static string DAILY_REWARD => Get("DAILY REWARD");

        public static string DAY => Get("DAY");

        public static string DEFENSE_SHOP => Get("DEFENSE SHOP");

        public static string DIFFICULTY_EASY => Get("DIFFICULTY EASY");

        public static string DIFFICULTY_HARD => Get("DIFFICULTY HARD");

        public static string DIFFICULTY_NORMAL => Get("DIFFICULTY NORMAL");

        public static string DIFFICULTY_ZOMBIED => Get("DIFFICULTY ZOMBIED");

        public static string DMG => Get("DMG");

        public static string DMG_SEC => Get("DMG_SEC");

        /// <summary>
        /// Days and DAY pass differently cased strings and are kept as separate properties, as are
        /// Level and LEVEL and Exp and exp; keep them apart rather than merging them.
        /// </summary>
        public static string Days => Get("Days");

        public static string Days_Played_In_A_Row => Get("Days Played In A Row");

        public static string EACH => Get("EACH");

        public static string EARN => Get("EARN");

        /// <summary>
        /// The trailing Q is part of the key as written, with no punctuation to strip, so the name
        /// matches the key word for word.
        /// </summary>
        public static string ENJOYING_ZOMBIED_Q => Get("ENJOYING ZOMBIED Q");

        public static string Earned => Get("Earned");

        public static string Executive_Producer => Get("Executive Producer");

        public static string Exp => Get("Exp");

        public static string FINISHED => Get("FINISHED");

        public static string FIRE_SPEED => Get("FIRE SPEED");

        public static string FOLLOW_EACH_STEP_TO_BECOME_A_PRO => Get("FOLLOW EACH STEP TO BECOME A PRO");

        public static string FOLLOW_US => Get("FOLLOW US");

        public static string FREE => Get("FREE");

        public static string FREE_HEALTH => Get("FREE HEALTH");

        public static string GAME_OVER => Get("GAME OVER");

        /// <summary>
        /// Each GDPR_ property reads its own underscore-style key: top, bottom, question and
        /// partners text, plus the yes and no button labels.
        /// </summary>
        public static string GDPR_BOTTOM_TEXT => Get("GDPR_BOTTOM_TEXT");

        public static string GDPR_NO_BUTTON_TEXT => Get("GDPR_NO_BUTTON_TEXT");

        public static string GDPR_PARTNERS_TEXT => Get("GDPR_PARTNERS_TEXT");

        public static string GDPR_QUESTION_TEXT => Get("GDPR_QUESTION_TEXT");

        public static string GDPR_TOP_TEXT => Get("GDPR_TOP_TEXT");

        public static string GDPR_YES_BUTTON_TEXT => Get("GDPR_YES_BUTTON_TEXT");

        public static string GOT_IT => Get("GOT IT");

        public static string Game_Design => Get("Game Design");

        public static string Game_Engine => Get("Game Engine");

        public static string Game_Play_Wave_Sequencing => Get("Game Play Wave Sequencing");

        public static string Graphics_In_GameUI => Get("Graphics In GameUI");

        public static string HOLD_AND_DRAG_INTO_THE_LEVEL => Get("HOLD AND DRAG INTO THE LEVEL");

        public static string Highest_Round => Get("Highest Round");

        public static string Hint => Get("Hint");

        public static string INVENTORY => Get("INVENTORY");

        public static string Illustration_Text => Get("Illustration Text");

        public static string LETS_WALK_YOU_THROUGH_THE_BASICS => Get("LETS WALK YOU THROUGH THE BASICS");

        public static string LEVEL => Get("LEVEL");

        /// <summary>
        /// LEVEL COIN BANK is a whole key of its own, distinct from COIN BANK, and is not built
        /// from it.
        /// </summary>
        public static string LEVEL_COIN_BANK => Get("LEVEL COIN BANK");

        public static string LEVEL_SELECTION => Get("LEVEL SELECTION");

        public static string LEVEL_UP_E => Get("LEVEL UP E");

        public static string LOCKED => Get("LOCKED");

        public static string Level => Get("Level");

        public static string Levels => Get("Levels");

        public static string MOVE_YOUR_TOWER => Get("MOVE YOUR TOWER");

        /// <summary>
        /// The key contains two consecutive spaces, which shows in the name as a double underscore;
        /// the key must keep both spaces to fetch the same entry.
        /// </summary>
        public static string Marketing__and_PR => Get("Marketing  and PR");

        public static string Modeling_3d_Animation => Get("Modeling 3d Animation");

        public static string NEXT => Get("NEXT");

        public static string NOTE => Get("NOTE");

        public static string NOTIFICATION_ALL_DEFENSE_ITEMS => Get("NOTIFICATION ALL DEFENSE ITEMS");

        public static string NOTIFICATION_ALL_DEFENSE_TOWERS => Get("NOTIFICATION ALL DEFENSE TOWERS");

        public static string NOTIFICATION_ALL_GENERIC_ZOMBIE_GRAVES => Get("NOTIFICATION ALL GENERIC ZOMBIE GRAVES");

        /// <summary>
        /// The hyphen in NON-TOWER becomes an underscore only in the property name; the key keeps
        /// the hyphen.
        /// </summary>
        public static string NOTIFICATION_ALL_NON_TOWER_DEFENSES => Get("NOTIFICATION ALL NON-TOWER DEFENSES");

        public static string NOTIFICATION_ALL_SPECIAL_ZOMBIE_GRAVES => Get("NOTIFICATION ALL SPECIAL ZOMBIE GRAVES");

        public static string NOTIFICATION_ALL_ZOMBIE_GRAVES => Get("NOTIFICATION ALL ZOMBIE GRAVES");

        public static string NOTIFICATION_DOUBLE_COINS => Get("NOTIFICATION DOUBLE COINS");

        public static string NOTIFICATION_DOUBLE_EXP => Get("NOTIFICATION DOUBLE EXP");

        /// <summary>
        /// This mixed-case key is different from NOTIFICATION DOUBLE EXP, and the same goes for the
        /// coin pair, so each wording has its own property.
        /// </summary>
        public static string NOTIFICATION_Double_all_EXP_earned => Get("NOTIFICATION Double all EXP earned");

        public static string NOTIFICATION_Double_all_coin_earned => Get("NOTIFICATION Double all coin earned");

        public static string NOTIFICATION_FIND_THE_GOLDEN_GRAVES => Get("NOTIFICATION FIND THE GOLDEN GRAVES");

        public static string NOTIFICATION_NON_TOWER_DEFENSES => Get("NOTIFICATION NON-TOWER DEFENSES");

        public static string NOW_IT_IS_TIME_TO_BUILD_YOUR_DEFENSES => Get("NOW IT IS TIME TO BUILD YOUR DEFENSES");

        public static string No => Get("No");

        public static string No_ADs => Get("No ADs");

        public static string OFF_AFTER_SALE_VALUE => Get("OFF AFTER SALE VALUE");

        public static string ONCE_POSITIONED_LET_GO => Get("ONCE POSITIONED LET GO");

        public static string Original_Prototype => Get("Original Prototype");

        public static string PAUSE => Get("PAUSE");

        public static string PAUSED => Get("PAUSED");

        public static string PINCH_TO_ZOOM_IN_AND_OUT => Get("PINCH TO ZOOM IN AND OUT");

        public static string PLACE => Get("PLACE");

        public static string PLACE_YOUR_TOWER => Get("PLACE YOUR TOWER");

        public static string PLAY => Get("PLAY");

        public static string PLEASE_LET_US_KNOW_WHAT_YOU_THINK => Get("PLEASE LET US KNOW WHAT YOU THINK");

        public static string POSITION_OVER_GRID => Get("POSITION OVER GRID");

        /// <summary>
        /// Power item titles share the POWER ITEM TITLE prefix, but nothing here builds these keys
        /// from a value, so each new title needs its own property.
        /// </summary>
        public static string POWER_ITEM_TITLE_CONSTRUCTION_BARRIER => Get("POWER ITEM TITLE CONSTRUCTION BARRIER");

        public static string POWER_ITEM_TITLE_DESK_BARRIER => Get("POWER ITEM TITLE DESK BARRIER");

        public static string POWER_ITEM_TITLE_GLUE => Get("POWER ITEM TITLE GLUE");

        public static string POWER_ITEM_TITLE_MUD => Get("POWER ITEM TITLE MUD");

        public static string POWER_ITEM_TITLE_SCHOOL_BELL => Get("POWER ITEM TITLE SCHOOL BELL");

        public static string POWER_ITEM_TITLE_THUMBTACK_DROPSTACLE => Get("POWER ITEM TITLE THUMBTACK DROPSTACLE");

        /// <summary>
        /// POWER1 to POWER3 are three separate keys with the digit joined to POWER; code that
        /// chooses one by number must pick the matching property itself.
        /// </summary>
        public static string POWER_ITEM_TITLE_TOWER_POWER1_ITEM => Get("POWER ITEM TITLE TOWER POWER1 ITEM");

        public static string POWER_ITEM_TITLE_TOWER_POWER2_ITEM => Get("POWER ITEM TITLE TOWER POWER2 ITEM");

        public static string POWER_ITEM_TITLE_TOWER_POWER3_ITEM => Get("POWER ITEM TITLE TOWER POWER3 ITEM");

        public static string PRESS_AND_HOLD_TOWER_TO_MOVE_IT => Get("PRESS AND HOLD TOWER TO MOVE IT");

        public static string PURCHASE_YOUR_FIRST_TOWER => Get("PURCHASE YOUR FIRST TOWER");

        public static string Player_Statistics => Get("Player Statistics");

        public static string Programming => Get("Programming");

        public static string Promotional_Trailer_Production => Get("Promotional Trailer Production");

        public static string Promotional_Trailer_Script_Draft => Get("Promotional Trailer Script Draft");

        public static string RANGE => Get("RANGE");

        public static string RATE_US => Get("RATE US");

        public static string RESET_VIEW => Get("RESET VIEW");

        public static string ROTATE_TWO_FINGERS_TO_ROTATE_VIEW => Get("ROTATE TWO FINGERS TO ROTATE VIEW");

        public static string ROUND => Get("ROUND");

        public static string ROUNDS => Get("ROUNDS");

        public static string SECTION_NEW => Get("SECTION NEW");

        public static string SECTION_OLD => Get("SECTION OLD");

        public static string SELECT => Get("SELECT");

        public static string SELL => Get("SELL");

        public static string SKIP => Get("SKIP");

        public static string START_ROUND => Get("START ROUND");

        public static string START_ZOMBIE_WAVE => Get("START ZOMBIE WAVE");

        public static string STOP_THE_ZOMBIES => Get("STOP THE ZOMBIES");

        public static string STRONGEST => Get("STRONGEST");

        public static string SURVIVAL_DESCRIPTION => Get("SURVIVAL DESCRIPTION");

        public static string SURVIVAL_TITLE => Get("SURVIVAL TITLE");

        public static string SWIPE_TO_MOVE_VIEW => Get("SWIPE TO MOVE VIEW");

        public static string SWIPE_UP_AND_DOWN_TO_BROWSE => Get("SWIPE UP AND DOWN TO BROWSE");

        public static string Special_Thanks => Get("Special Thanks");

        public static string Stopped_Zombies => Get("Stopped Zombies");

        public static string Swipe_To_View_More => Get("Swipe To View More");

        public static string TAP_ON_THE_GRAVES_FOR_EXTRA_COINS => Get("TAP ON THE GRAVES FOR EXTRA COINS");

        public static string TAP_ON_TOWER => Get("TAP ON TOWER");

        public static string TAP_TO_PURCHASE => Get("TAP TO PURCHASE");

        public static string THIS_CONTROLS_ROUND_SPEED => Get("THIS CONTROLS ROUND SPEED");

        public static string THIS_IS_YOUR_DEFENSE_SHOP => Get("THIS IS YOUR DEFENSE SHOP");

        public static string TIME_TO_UPGRADE_YOUR_DEFENSE => Get("TIME TO UPGRADE YOUR DEFENSE");

        public static string TOWER_LEVEL => Get("TOWER LEVEL");

        public static string TOWER_TITLE_BEAKER => Get("TOWER TITLE BEAKER");

        public static string TOWER_TITLE_CELL => Get("TOWER TITLE CELL");

        public static string TOWER_TITLE_COFFEE => Get("TOWER TITLE COFFEE");

        public static string TOWER_TITLE_ELECTRIC => Get("TOWER TITLE ELECTRIC");

        public static string TOWER_TITLE_LASER => Get("TOWER TITLE LASER");

        public static string TOWER_TITLE_PENCIL => Get("TOWER TITLE PENCIL");

        public static string TOWER_TITLE_SODA => Get("TOWER TITLE SODA");

        public static string TOWER_TITLE_TACK => Get("TOWER TITLE TACK");

        public static string TOWER_TITLE_TENNIS => Get("TOWER TITLE TENNIS");

        public static string TOWER_UPGRADE => Get("TOWER UPGRADE");

        public static string TOWERS => Get("TOWERS");

        public static string TURN_GRIDS_ON_OFF => Get("TURN_GRIDS_ON_OFF");

        public static string Time => Get("Time");

        /// <summary>
        /// Unlike the rest, this key has no spaces, and the property name matches it exactly.
        /// </summary>
        public static string TitlelocalizationTranslation => Get("TitlelocalizationTranslation");

        public static string Total_Exp => Get("Total Exp");

        public static string Total_Play_Time => Get("Total Play Time");

        /// <summary>
        /// The parentheses become underscores in the name, so "(FOR LEVEL)" yields __FOR_LEVEL_,
        /// with the double underscore coming from the space plus the opening bracket.
        /// </summary>
        public static string UNLOCKED__FOR_LEVEL_ => Get("UNLOCKED (FOR LEVEL)");

        public static string UNLOCKED__FOR_UPGRADE_ => Get("UNLOCKED (FOR UPGRADE)");

        public static string UPGRADE => Get("UPGRADE");

        public static string USE => Get("USE");

        /// <summary>
        /// The property name stops at REACHIN while the key continues to REACHING THE EXIT; the
        /// full sentence is what gets looked up.
        /// </summary>
        public static string USE_YOUR_DEFENSES_TO_STOP_THE_ZOMBIES_FROM_REACHIN => Get("USE YOUR DEFENSES TO STOP THE ZOMBIES FROM REACHING THE EXIT");

        public static string Voiceover_Actors => Get("Voiceover Actors");

        public static string WEAKEST => Get("WEAKEST");

        public static string Websites => Get("Websites");

        public static string YOUR_HEALTH => Get("YOUR HEALTH");

        public static string Yes => Get("Yes");

        /// <summary>
        /// The key starts with lowercase coins and is separate from OFF AFTER SALE VALUE, which
        /// covers the other sale wording.
        /// </summary>
        public static string coins_AFTER_SALE_VALUE => Get("coins AFTER SALE VALUE");

        public static string exp => Get("exp");

        /// <summary>
        /// hr, min and sec are lowercase unit keys, separate from the Time key; combining them into
        /// a duration is left to the caller.
        /// </summary>
        public static string hr => Get("hr");

        public static string min => Get("min");

        public static string sec => Get("sec");

        /// <summary>
        /// A lowercase key with spaces, fetched exactly as written.
        /// </summary>
        public static string sound_and_sfx => Get("sound and sfx");
    }
}
