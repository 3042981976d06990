/*
 * Turns game events into Firebase Analytics events that each carry a single string parameter, and
 * reports app activation to Facebook. Every event is dropped while FirebaseIsAvailable is false.
 * GameManager sets that flag once its Firebase dependency check has finished.
 */
using System;
using Facebook.Unity;
using Firebase;
using Firebase.Analytics;
using UnityEngine;

namespace LORRETEC.Core.Managers
{
    public class AnalyticsManager : MonoBehaviour
    {
        private const string MOVE_TO_SCREEN = "Move_To_Screen";
        private const string LOADED_LEVEL = "Start_Level";
        private const string PLAYER_DIED = "Game_Over";
        private const string AD_STATUS = "Ad_Status";

        public bool FirebaseIsAvailable { get; set; }

        /// <summary>
        /// Activation is only reported when the Facebook SDK is already initialised. GameManager
        /// calls this at startup and on each resume.
        /// </summary>
        public void StartSession()
        {
            if (FB.IsInitialized)
                FB.ActivateApp();
        }

        public void LogScreen(MainMenuScreen screen)
        {
            LogFirebaseEvent(MOVE_TO_SCREEN, "Screen", screen.ToString());
        }

        /// <summary>
        /// Logs the level-start event, not a screen event, with spaces turned into underscores:
        /// "Level 2" is sent as Level=Level_2.
        /// </summary>
        public void LogScreen(string screen)
        {
            LogFirebaseEvent(LOADED_LEVEL, "Level", screen.Replace(" ", "_"));
        }

        public void LogPlayerDie(string level, int wave)
        {
            // For example, "Level 2" at wave 5 becomes Level_Wave=Level_2_5.
            LogFirebaseEvent(PLAYER_DIED, "Level_Wave", level.Replace(" ", "_") + "_" + wave);
        }

        public void LogAdStatus(string method, string status)
        {
            LogFirebaseEvent(AD_STATUS, method, status);
        }




        public enum MainMenuScreen
        {
            FullRoom,
            LevelSelection,
            PlayerStats,
            Settings,
            FilingCabinet,
            Inventory,
            Notifications
        }




        #region Helpers

        private void LogFirebaseEvent(string eventName, Parameter[] eventParameters)
        {
            if (FirebaseIsAvailable)
                FirebaseAnalytics.LogEvent(eventName, eventParameters);
        }

        private void LogFirebaseEvent(string eventName, string parameterName, string value)
        {
            if (FirebaseIsAvailable)
                FirebaseAnalytics.LogEvent(eventName, parameterName, value);
        }

        #endregion
    }
}
