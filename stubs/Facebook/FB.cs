// Stand-in for the Facebook SDK's Facebook.Unity.FB (not the real SDK): Init completes at once, ActivateApp is
// logged and counted, and a host or a test raises the hide-game callback as the SDK's overlay would.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        private static HideUnityDelegate onHideUnity;

        public static bool IsInitialized { get; private set; }

        public static int ActivateAppCount { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            FB.onHideUnity = onHideUnity;
            IsInitialized = true;
            Debug.Log("FB.Init");
            onInitComplete?.Invoke();
        }

        internal static void Reset()
        {
            onHideUnity = null;
            IsInitialized = false;
            ActivateAppCount = 0;
        }

        public static void ActivateApp()
        {
            ActivateAppCount++;
            Debug.Log("FB.ActivateApp");
        }

        /// <summary>
        /// Calls the hide callback given to Init, as the SDK does when it hides (false) or shows (true) the game.
        /// </summary>
        public static void SetGameShown(bool isUnityShown)
        {
            onHideUnity?.Invoke(isUnityShown);
        }
    }
}
