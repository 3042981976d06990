/*
 * Shows rewarded and interstitial ads through Advertisements.Instance, setting up that SDK with
 * the player's personal-data consent the first time a show request reaches it. Both show methods
 * log through AnalyticsManager whether an ad was ready. The developer flag answers the caller at
 * once without touching the ad SDK. Interstitials are also skipped for players who bought no-ads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

namespace LORRETEC.Core.Managers
{
    public class AdManager : MonoBehaviour
    {
        /// <summary>
        /// These are looked up through GameManager on every access, so they only work once
        /// GameManager.Initialize has added the components.
        /// </summary>
        private PurchaseManager PurchaseManager => GameManager.Instance.PurchaseManager;
        private AnalyticsManager AnalyticsManager => GameManager.Instance.AnalyticsManager;
        private DataManager DataManager => GameManager.Instance.DataManager;

        private const string REWARDED_PLACEMENT_ID = "rewardedVideo";

        private bool noAdDeveloperMode = false;

        public void NoAdDeveloperMode(bool enabled)
        {
            noAdDeveloperMode = enabled;
        }




        #region Rewarded Ad

        /// <summary>
        /// Rewarded ads ignore the no-ads purchase. In developer mode the callback gets true at
        /// once, with no ad ready it gets false at once; otherwise ShowRewardedVideo receives it.
        /// </summary>
        public void ShowRewardedAd(UnityAction<bool> success)
        {
            if (noAdDeveloperMode)
            {
                success?.Invoke(true);
                return;
            }

            Initialize();
            if (Advertisements.Instance.IsRewardVideoAvailable())
            {
                AnalyticsManager.LogAdStatus("ShowRewardedAd", "Ready");

                Advertisements.Instance.ShowRewardedVideo(success);
            }
            else
            {
                AnalyticsManager.LogAdStatus("ShowRewardedAd", "Not_Ready");

                success?.Invoke(false);
            }
        }

        #endregion




        #region Interstitial Ad

        public void ShowInterstitialAd(UnityAction interstitialClosed)
        {
            // Whether the ad is skipped here or is not ready below, interstitialClosed is called
            // straight away so the caller's flow carries on.
            if (PurchaseManager.IsNoAdsPurchased() || noAdDeveloperMode)
            {
                interstitialClosed();
                return;
            }

            Initialize();
            if (Advertisements.Instance.IsInterstitialAvailable())
            {
                AnalyticsManager.LogAdStatus("ShowInterstitialAd", "Ready");

                Advertisements.Instance.ShowInterstitial(interstitialClosed);
            }
            else
            {
                AnalyticsManager.LogAdStatus("ShowInterstitialAd", "Not_Ready");

                interstitialClosed();
            }
        }

        #endregion




        #region Helpers

        private void Initialize()
        {
            noAdDeveloperMode = false;

            // Consent is set before Initialize and is only applied on this first initialisation.
            if (!Advertisements.initialized)
            {
                Advertisements.Instance.SetUserConsent(DataManager.PlayerData.usePersonalData);
                Advertisements.Instance.Initialize();
            }
        }

        #endregion
    }
}
