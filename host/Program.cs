/*
 * The start: does the Unity player's part and no more. It loads the Initial scene, steps frames at a fixed
 * rate, fires the logo's animation event when its clip would end, and stops once "MainMenu" is loaded and its
 * curtain is gone, or when the time limit passes. Quitting sends OnApplicationQuit, so the player data is saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Controllers.Shared;

namespace LORRETEC.Host
{
    public static class Program
    {
        private const float FrameTime = 1f / 30f;
        private const float TimeLimit = 60f;
        private const float MainMenuSettleTime = 2f;

        public static int Main()
        {
            bool savedBefore = PlayerPrefs.HasKey(PlayerData.PLAYER_DATA_KEY);
            StartScene.Prepare();

            bool ready = false;
            float logoShownAt = -1f, mainMenuAt = -1f;
            bool logoEnded = false, curtain = false;
            while (Time.unscaledTime < TimeLimit)
            {
                Engine.Step(FrameTime);

                if (!ready && GameManager.Instance != null && GameManager.Instance.IsReady)
                {
                    ready = true;
                    Debug.Log("GameManager ready, version " + GameManager.Instance.Version);
                    Debug.Log((savedBefore ? "Player data loaded: " : "Player data created: ") + "level "
                        + GameManager.Instance.DataManager.PlayerData.GetLevel() + ", days in a row "
                        + GameManager.Instance.DataManager.PlayerData.playedDaysInARow);
                }

                if (logoShownAt < 0 && Object.FindObjectOfType<LORRETEC.Events.RalviMexLogoAnimationEvent>() != null)
                    logoShownAt = Time.unscaledTime;
                if (!logoEnded && logoShownAt >= 0 && Time.unscaledTime - logoShownAt >= StartScene.LogoAnimationLength)
                {
                    Debug.Log("Logo animation ended");
                    logoEnded = StartScene.EndLogoAnimation();
                }

                bool curtainNow = Object.FindObjectOfType<SceneTransitionViewController>() != null;
                if (curtainNow != curtain)
                {
                    curtain = curtainNow;
                    Debug.Log(curtain ? "Curtain shown" : "Curtain hidden");
                }

                if (mainMenuAt < 0 && SceneManager.GetActiveScene().name == StartScene.MainMenuSceneName)
                    mainMenuAt = Time.unscaledTime;
                if (mainMenuAt >= 0 && Time.unscaledTime - mainMenuAt >= MainMenuSettleTime)
                {
                    Application.Quit();
                    Debug.Log("Started: MainMenu loaded after " + mainMenuAt.ToString("F1") + " s");
                    return 0;
                }
            }
            Debug.LogError("MainMenu was not loaded within " + TimeLimit + " s");
            Application.Quit();
            return 1;
        }
    }
}
