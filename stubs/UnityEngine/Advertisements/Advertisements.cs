// Stand-in for the ad service behind UnityEngine.Advertisements (not the real SDK): once initialised every ad is
// available, unless a test sets Filled false (the service had no ad to serve), and is reported watched to the end
// at once; shown ads and the consent are kept for tests to read.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Advertisements
{
    public class Advertisements
    {
        public const string RewardedVideo = "rewardedVideo";
        public const string Interstitial = "interstitial";

        public static bool initialized;

        private static Advertisements instance;

        public static Advertisements Instance => instance ?? (instance = new Advertisements());

        internal static void Reset()
        {
            initialized = false;
            instance = null;
        }

        public bool? UserConsent { get; private set; }

        public bool Filled { get; set; } = true;

        /// <summary>
        /// RewardedVideo or Interstitial, in the order shown.
        /// </summary>
        public List<string> ShownAds { get; } = new List<string>();

        public void SetUserConsent(bool accept)
        {
            UserConsent = accept;
            Debug.Log("Advertisements: user consent " + accept);
        }

        public void Initialize()
        {
            initialized = true;
            Debug.Log("Advertisements: initialized");
        }

        public bool IsRewardVideoAvailable()
        {
            return initialized && Filled;
        }

        public bool IsInterstitialAvailable()
        {
            return initialized && Filled;
        }

        public void ShowRewardedVideo(UnityAction<bool> completeMethod)
        {
            ShownAds.Add(RewardedVideo);
            Debug.Log("Advertisements: rewarded video watched");
            completeMethod?.Invoke(true);
        }

        public void ShowInterstitial(UnityAction interstitialClosed)
        {
            ShownAds.Add(Interstitial);
            Debug.Log("Advertisements: interstitial closed");
            interstitialClosed?.Invoke();
        }
    }
}
