/*
 * Fills an end-of-round screen from data passed in once through SetControllerData, then responds
 * to button taps wired from the scene. SetControllerData stores the round's numbers and callbacks,
 * turns on the blurred camera background, draws the shared experience panel plus exactly one of
 * three mode sections, and chooses the music. UpdateView is the single redraw path, and it runs
 * again after rating and after a no-ads purchase so those buttons show the new player state. Each
 * exit button calls Close, which turns the blur source off and hides this screen, before running
 * the caller's action.
 */
using System;
using LeTai.Asset.TranslucentImage;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Ui.Commands;
using LORRETEC.Ui.View.Game;

namespace LORRETEC.Ui.Controllers.Game
{
	public class GameOverViewController : MonoBehaviour
	{
		public static readonly string ResourcePath = "ViewControllers/GameOverViewController";

		/// <summary>
		/// Selects which mode section UpdateView activates and which fill method runs;
		/// CampaignPassLevel also adds the clear-level sound when no level-up popup is shown.
		/// </summary>
		public enum GameOverViewType { SurvivalGamveOver, CampaignGameOver, CampaignPassLevel }

		[Header("Main")]
		[SerializeField] private TranslucentImage backgroundImage;
		[SerializeField] private AudioClip gameOverMusic;
		[SerializeField] public AudioClip clearLevelSound;
		[SerializeField] private AudioClip levelUpMusic;
		[SerializeField] private AudioClip levelUpSound;

		[Header("Player Stats")]
		[SerializeField] private Image levelExpBarImage;
		[SerializeField] private Text playerLevelNumberText;
		[SerializeField] private Text collectedNextLevelExpText;
		[SerializeField] private Text neededNextLevelExpText;
		[SerializeField] private Text earnedExpLabelText;
		[SerializeField] private Text earnedExpNumberText;
		[SerializeField] private Text earnedExpLabelExpText;

		[Space(20)]
		[Header("Mode Sections")]
		[SerializeField] private GameOverSurvivalView survivalView;
		[SerializeField] private GameOverCampaignLoseLevelView campaignLoseLevelView;
		[SerializeField] private GameOverCampaignPassLevelView campaignPassLevelView;

		/// <summary>
		/// The navigation handle this screen was opened with; Close hands it back to
		/// NavigationManager, so it must be set before any button is tapped.
		/// </summary>
		private NavigationItem self;
		private GameOverViewType viewType;
		private int earnedExperience;
		private int totalKilledZombies;
		private int currentWave;
		private int maxLevelWave;
		private float levelGameTime;
		private CampaignLevelStatusType levelStatus;
		/// <summary>
		/// Callbacks supplied by the caller; any of them may be null, and each is invoked only
		/// after a null check.
		/// </summary>
		private Action continueLevelAction;
		private Action restartLevelAction;
		private Action goToMainMenuAction;
		private Action checkAchievementsAction;
		private Action nextLevelAction;

		/// <summary>
		/// Blocks repeated share taps until the share command's completion callback clears it; it
		/// is also reset each time data is set.
		/// </summary>
		private bool sharingInProgress;

		#region Manager references

		/// <summary>
		/// Each property reads GameManager.Instance on every access instead of caching it, so the
		/// manager must exist whenever these are used.
		/// </summary>
		NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
		DataManager DataManager { get { return GameManager.Instance.DataManager; } }
		AchievementsManager AchievementsManager { get { return GameManager.Instance.AchievementsManager; } }
		AdManager AdManager { get { return GameManager.Instance.AdManager; } }
		PurchaseManager PurchaseManager { get { return GameManager.Instance.PurchaseManager; } }
		SoundManager SoundManager { get { return GameManager.Instance.SoundManager; } }
		AnalyticsManager AnalyticsManager { get { return GameManager.Instance.AnalyticsManager; } }

		/// <summary>
		/// Fixed at false, so the no-ads button is shown in every mode section.
		/// </summary>
		bool GamePaidVersion { get { return false; } }

		#endregion

		public void SetControllerData(NavigationItem self, GameOverViewType viewType, int earnedExperience,
			int totalKilledZombies, int currentWave, int maxLevelWave, float levelGameTime, CampaignLevelStatusType levelStatus,
			Action continueLevelAction, Action restartLevelAction, Action goToMainMenuAction,
			Action checkAchievementsAction, Action nextLevelAction)
		{
			this.self = self;
			this.viewType = viewType;
			this.earnedExperience = earnedExperience;
			this.totalKilledZombies = totalKilledZombies;
			this.currentWave = currentWave;
			this.maxLevelWave = maxLevelWave;
			this.levelGameTime = levelGameTime;
			this.levelStatus = levelStatus;
			this.continueLevelAction = continueLevelAction;
			this.restartLevelAction = restartLevelAction;
			this.goToMainMenuAction = goToMainMenuAction;
			this.checkAchievementsAction = checkAchievementsAction;
			this.nextLevelAction = nextLevelAction;

			// The translucent background samples the main camera's TranslucentImageSource, so a
			// main camera carrying that component is a precondition; the source is disabled again
			// in Close.
			backgroundImage.source = Camera.main.GetComponent<TranslucentImageSource>();
			backgroundImage.source.enabled = true;

			// UpdateView reads the fields assigned above, so it must run after them.
			UpdateView();

			sharingInProgress = false;

			// Music is stopped first so that either branch below starts its track from silence.
			SoundManager.StopMusic(false);

			// On a level-up the popup opens over this screen with level-up music; the popup's
			// close callback later switches to the game-over track.
			if (IsNewLevelReached())
			{
				ShowLevelUpMenuPopup();
				SoundManager.PlayMusic(levelUpMusic);
				SoundManager.PlayUISound(levelUpSound, true);
			}
			else
			{
				SoundManager.PlayMusic(gameOverMusic);

				if (viewType == GameOverViewType.CampaignPassLevel)
				{
					SoundManager.PlayUISound(clearLevelSound, true);
				}
			}
		}

		void UpdateView()
		{
			// Seconds become a TimeSpan for the time views; for example, 125.5 becomes 2 minutes
			// 5.5 seconds.
			var levelTime = TimeSpan.FromSeconds(levelGameTime);

			// levelInfo supplies the bar fill as percentNextLevel, plus the experience collected
			// and needed toward the next level.
			var levelInfo = DataManager.PlayerData.GetLevelInfo();
			levelExpBarImage.fillAmount = levelInfo.percentNextLevel;
			playerLevelNumberText.text = levelInfo.currentLevel.ToString();
			collectedNextLevelExpText.text = levelInfo.nextLevelCurrentExperience.ToString();
			neededNextLevelExpText.text = levelInfo.nextLevelNeededExperience.ToString();
			earnedExpLabelText.text = I2.Loc.ScriptLocalization.Earned;
			earnedExpNumberText.text = "+" + earnedExperience.ToString();
			earnedExpLabelExpText.text = I2.Loc.ScriptLocalization.exp;

			// Exactly one mode section is visible, matching viewType; the switch below fills only
			// that section.
			survivalView.gameObject.SetActive(viewType == GameOverViewType.SurvivalGamveOver);
			campaignLoseLevelView.gameObject.SetActive(viewType == GameOverViewType.CampaignGameOver);
			campaignPassLevelView.gameObject.SetActive(viewType == GameOverViewType.CampaignPassLevel);

			switch (viewType)
			{
				case GameOverViewType.SurvivalGamveOver:
					UpdateSurvivalView(levelTime);
					break;
				case GameOverViewType.CampaignGameOver:
					UpdateCampaignGameOverView(levelTime);
					break;
				case GameOverViewType.CampaignPassLevel:
					UpdateCampaignPassLevelView(levelTime);
					break;
			}
		}

		void UpdateSurvivalView(TimeSpan levelTime)
		{
      survivalView.difficultyLabelView.UpdateView(DataManager.PlayerSessionData.currentDifficulty);
			survivalView.gameOverText.text = I2.Loc.ScriptLocalization.GAME_OVER;
			survivalView.levelText.text = string.Format("{0} {1}", I2.Loc.ScriptLocalization.Level, DataManager.PlayerSessionData.currentLevel);
			survivalView.currentRoundLabelText.text = string.Format("{0} :", I2.Loc.ScriptLocalization.Current_Round);
			survivalView.currentRoundNumberText.text = currentWave.ToString();
			survivalView.highestRoundLabelText.text = string.Format("{0} :", I2.Loc.ScriptLocalization.Highest_Round);
			// Shows the stored best round for the current level, not this round's wave.
			survivalView.highestRoundNumberText.text = DataManager.PlayerData.GetMaxRound(DataManager.PlayerSessionData.currentLevel).ToString();
			survivalView.timeView.UpdateView(levelTime);
			survivalView.stoppedZombiesLabelText.text = string.Format("{0} :", I2.Loc.ScriptLocalization.Stopped_Zombies);
			survivalView.stoppedZombiesNumberText.text = totalKilledZombies.ToString();
			survivalView.noAdsButtonText.text = I2.Loc.ScriptLocalization.No_ADs;
			survivalView.bonusButtonText.text = I2.Loc.ScriptLocalization.BONUS;
			survivalView.continueButtonText.text = I2.Loc.ScriptLocalization.CONTINUE;

			// The arrow near the bonus button shows until the rate-us bonus has been received;
			// RateButtonTapped redraws the view so the arrow can disappear.
			survivalView.bonusArrowImage.gameObject.SetActive(!DataManager.PlayerData.rateUsBonusReceived);
			survivalView.noAdsButton.gameObject.SetActive(!GamePaidVersion);
			// Once no-ads is owned, the button stays visible but cannot be pressed.
			survivalView.noAdsButton.interactable = !PurchaseManager.IsNoAdsPurchased();
		}

		void UpdateCampaignGameOverView(TimeSpan levelTime)
		{
			campaignLoseLevelView.gameOverText.text = I2.Loc.ScriptLocalization.GAME_OVER;
      campaignLoseLevelView.difficultyLabelView.UpdateView(DataManager.PlayerSessionData.currentDifficulty);
			campaignLoseLevelView.levelText.text = string.Format("{0} {1}", I2.Loc.ScriptLocalization.Level, DataManager.PlayerSessionData.currentLevel);
			campaignLoseLevelView.completedRoundLabelText.text = string.Format("{0} ", I2.Loc.ScriptLocalization.ROUND);
			// Shows progress as the reached wave over the level's wave count, for example 7/10.
			campaignLoseLevelView.completedRoundNumberText.text = string.Format("{0}/{1} ", currentWave, maxLevelWave);
			campaignLoseLevelView.timeView.UpdateView(levelTime);
			campaignLoseLevelView.noAdsButtonText.text = I2.Loc.ScriptLocalization.No_ADs;
			campaignLoseLevelView.continueButtonText.text = I2.Loc.ScriptLocalization.CONTINUE;
			campaignLoseLevelView.noAdsButton.gameObject.SetActive(!GamePaidVersion);
			campaignLoseLevelView.noAdsButton.interactable = !PurchaseManager.IsNoAdsPurchased();
		}

		void UpdateCampaignPassLevelView(TimeSpan levelTime)
		{
			campaignPassLevelView.levelClearedText.text = string.Format("{0} {1} {2}!", I2.Loc.ScriptLocalization.Level, DataManager.PlayerSessionData.currentLevel, I2.Loc.ScriptLocalization.CLEARED);
      campaignPassLevelView.difficultyLabelView.UpdateView(DataManager.PlayerSessionData.currentDifficulty);
			// Stars light cumulatively: with 2 stars, star1 and star2 show and star3 stays hidden;
			// with 0, all are hidden.
			int stars = levelStatus.GetStarsCount();
			campaignPassLevelView.star1.gameObject.SetActive(stars > 0);
			campaignPassLevelView.star2.gameObject.SetActive(stars > 1);
			campaignPassLevelView.star3.gameObject.SetActive(stars > 2);
			campaignPassLevelView.timeView.UpdateView(levelTime);
			campaignPassLevelView.noAdsButton.gameObject.SetActive(!GamePaidVersion);
			campaignPassLevelView.noAdsButton.interactable = !PurchaseManager.IsNoAdsPurchased();
			campaignPassLevelView.noAdsButtonText.text = I2.Loc.ScriptLocalization.No_ADs;
		}

		void Close()
		{
			// Turning the camera source off ends the background blur before the screen is hidden.
			backgroundImage.source.enabled = false;
			NavigationManager.HideNavigationItem(self);
		}

		void ShowLevelUpMenuPopup()
		{
			// Opened as a modal through navigation, so it sits over this screen.
			var navigationItem = NavigationManager.Navigate(LevelUpMenuViewController.ResourcePath, NavigationType.Modal);
			var levelUpMenuVC = navigationItem.gameObject.GetComponent<LevelUpMenuViewController>();
			levelUpMenuVC.SetControllerData(navigationItem, () => {
				SoundManager.PlayMusic(gameOverMusic);
			});
		}

		/// <summary>
		/// True when the experience collected toward the next level is smaller than this round's
		/// gain, which is read as a level boundary crossed during the round. For example, level 4
		/// with 40 collected and 120 earned gives true, while 150 collected gives false. Levels
		/// below 2 never report a level-up.
		/// </summary>
		bool IsNewLevelReached()
		{
			var levelInfo = DataManager.PlayerData.GetLevelInfo();
			if(levelInfo.currentLevel < 2)
			{
				return false;
			}
			return levelInfo.nextLevelCurrentExperience < earnedExperience;
		}



		#region Interface methods

		public void ContinueButtonTapped()
		{
			// The screen closes and the caller resumes only after a successful rewarded ad; a
			// failure is logged, and the screen stays open with all its options.
			AdManager.ShowRewardedAd(success =>
			{
				if (success)
				{
					AnalyticsManager.LogAdStatus("GameOverContinue_ShowRewardedAd", "Success");
					Close();

					if (continueLevelAction != null)
					{
						continueLevelAction();
					}
				}
				else
				{
					AnalyticsManager.LogAdStatus("GameOverContinue_ShowRewardedAd", "Failed");
				}
			});
		}

		public void HomeButtonTapped()
		{
			// Achievements are checked before closing, and the caller's navigation runs after
			// Close so it starts with this screen already hidden.
			if (checkAchievementsAction != null)
			{
				checkAchievementsAction();
			}

			Close();

			if (goToMainMenuAction != null)
			{
				goToMainMenuAction();
			}
		}

		public void RestartButtonTapped()
		{
			// Same order as HomeButtonTapped: achievements first, then Close, then the restart
			// callback.
			if (checkAchievementsAction != null)
			{
				checkAchievementsAction();
			}

			Close();

			if (restartLevelAction != null)
			{
				restartLevelAction();
			}
		}

		public void ShareButtonTapped()
		{
			if (sharingInProgress)
			{
				return;
			}

			sharingInProgress = true;

			new ShareUiCommand(() => {
				sharingInProgress = false;
			}).Execute();
		}

		public void RateButtonTapped()
		{
			// UpdateView is passed as the callback so the bonus arrow redraws once the rate flow
			// finishes.
			new RateUsUiCommand(DataManager, NavigationManager, UpdateView).Execute();
		}

		public void LeaderboardButtonTapped()
		{
			AchievementsManager.ShowLeaderboardUI();
		}

		public void NoAdsButtonTapped()
		{
			PurchaseManager.BuyNoAds(p => {
				// Only a purchase of the no-ads product triggers a redraw, which then disables the
				// no-ads button.
				if (p.definition.id == PurchaseManager.PRODUCT_ID_NO_ADS)
				{
					Debug.Log("BuyNoAds callback succeed");
					UpdateView();
				}
			});
		}

		public void NextLevelButtonTapped()
		{
			// Same order as the other exit buttons: achievements first, then Close, then the
			// next-level callback.
			if (checkAchievementsAction != null)
			{
				checkAchievementsAction();
			}

			Close();

			if (nextLevelAction != null)
			{
				nextLevelAction();
			}
		}

		#endregion
	}
}
