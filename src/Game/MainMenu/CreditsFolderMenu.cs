/*
 * Drives the credits panel. Open localizes every label, sets the animator's open flag and scrolls
 * to the top. OpenedAnimationEvent then fades the panel in and starts autoscroll after a delay.
 * Holding the scroll view pauses autoscroll, and releasing it restarts the delay. Close stops
 * autoscroll and fades the panel out. While the component is enabled, a language change relabels
 * every text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Game.MainMenu
{
	public class CreditsFolderMenu : MonoBehaviour
	{
		/// <summary>
		/// Animator bool parameter that Open sets and Close clears.
		/// </summary>
		private const string K_OPEN = "open";

		/// <summary>
		/// Seconds to wait before autoscroll starts or resumes.
		/// </summary>
		private const float AUTOSCROLL_DELAY = 3f;
		/// <summary>
		/// Normalized scroll units per second, so at 0.01 a full pass from top to bottom takes 100
		/// seconds.
		/// </summary>
		private const float AUTOSCROLL_SPEED = 0.01f;
		/// <summary>
		/// Used as the fade duration in seconds, not as a rate.
		/// </summary>
		private const float FADING_TEXT_SPEED = 0.5f;

		[Header("Main")]
		public Animator animator;
		public ScrollRect creditsScrollRect;
		public CanvasGroup creditsCanvasGroup;

		[Header("Text")]
		public Text creditsLabelText;
		public Text swipeToViewMoreText;

		public Text createdByText;
		public Text executiveProducerText;
		public Text associateProducerText;
		public Text programmingText;
		public Text illustrationText;
		public Text graphicsInGameUIText;
		public Text modeling3dAnimationText;
		public Text soundText;
		public Text voiceoverActorsText;
		public Text gameDesignText;
		public Text gamePlayWaveSequencingText;
		public Text localizationTranslationText;
		public Text marketingPRSocialMediaText;
		public Text websitesText;
		public Text additionalContributionsConceptsText;
		public Text specialThanksToText;
		public Text promotionalTrailerProductionText;
		public Text promotionalTrailerScriptDraftText;
		public Text gameEngineText;
		public Text originalPrototypeText;

		private float autoscrollTimer;
		private bool autoscrollEnabled;

		private void Start()
		{
			// The panel stays invisible until OpenedAnimationEvent fades it in.
			creditsCanvasGroup.alpha = 0f;
			autoscrollEnabled = false;
		}

		private void OnEnable()
		{
			// Paired with the unsubscribe in OnDisable, so a disabled menu is not relabeled.
			I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateView;
		}

		private void OnDisable()
		{
			I2.Loc.LocalizationManager.OnLocalizeEvent -= UpdateView;
		}

		private void Update()
		{
			if(autoscrollEnabled)
			{
				if(autoscrollTimer <= 0f)
				{
					// In a ScrollRect, 1 is the top and 0 is the bottom, so scrolling stops once
					// the bottom is reached.
					if(creditsScrollRect.verticalNormalizedPosition > 0f)
					{
						creditsScrollRect.verticalNormalizedPosition -= AUTOSCROLL_SPEED * Time.deltaTime;
					}
				}
				else
				{
					autoscrollTimer -= Time.deltaTime;
				}
			}
		}

		public void Open()
		{
			UpdateView();
			animator.SetBool(K_OPEN, true);

			// Resets the view to the top each time the panel opens.
			creditsScrollRect.verticalNormalizedPosition = 1f;
		}

		public void Close()
		{
			autoscrollEnabled = false;
			animator.SetBool(K_OPEN, false);
			// The fade starts from 1, whatever the current alpha is.
			AnimateCanvasGroupAlpha(1f, 0f);
		}

		private void UpdateView()
		{
			creditsLabelText.text = I2.Loc.ScriptLocalization.CREDITS;
			swipeToViewMoreText.text = I2.Loc.ScriptLocalization.Swipe_To_View_More;

			createdByText.text = I2.Loc.ScriptLocalization.Created_By;
			executiveProducerText.text = I2.Loc.ScriptLocalization.Executive_Producer;
			associateProducerText.text = I2.Loc.ScriptLocalization.Associate_Producer;
			programmingText.text = I2.Loc.ScriptLocalization.Programming;
			illustrationText.text = I2.Loc.ScriptLocalization.Illustration_Text;
			graphicsInGameUIText.text = I2.Loc.ScriptLocalization.Graphics_In_GameUI;
			modeling3dAnimationText.text = I2.Loc.ScriptLocalization.Modeling_3d_Animation;
			soundText.text = I2.Loc.ScriptLocalization.sound_and_sfx;
			voiceoverActorsText.text = I2.Loc.ScriptLocalization.Voiceover_Actors;
			gameDesignText.text = I2.Loc.ScriptLocalization.Game_Design;
			gamePlayWaveSequencingText.text = I2.Loc.ScriptLocalization.Game_Play_Wave_Sequencing;
			localizationTranslationText.text = I2.Loc.ScriptLocalization.TitlelocalizationTranslation;
			marketingPRSocialMediaText.text = I2.Loc.ScriptLocalization.Marketing__and_PR;
			websitesText.text = I2.Loc.ScriptLocalization.Websites;
			additionalContributionsConceptsText.text = I2.Loc.ScriptLocalization.Additional_Contributions;
			specialThanksToText.text = I2.Loc.ScriptLocalization.Special_Thanks;
			promotionalTrailerProductionText.text = I2.Loc.ScriptLocalization.Promotional_Trailer_Production;
			promotionalTrailerScriptDraftText.text = I2.Loc.ScriptLocalization.Promotional_Trailer_Script_Draft;
			gameEngineText.text = I2.Loc.ScriptLocalization.Game_Engine;
			originalPrototypeText.text = I2.Loc.ScriptLocalization.Original_Prototype;
		}

		private void AnimateCanvasGroupAlpha(float from, float to)
		{
			// Stops any running fade on this object, so an open fade and a close fade cannot
			// overlap.
			iTween.Stop(gameObject);
			// iTween calls AnimateAlpha by name on each update, so renaming that method breaks the
			// fade without a compile error.
			iTween.ValueTo(gameObject,
				iTween.Hash("from", from,
					"to", to,
					"time", FADING_TEXT_SPEED,
					"ignoretimescale", true,
					"easetype", iTween.EaseType.linear,
					"onupdate", "AnimateAlpha"));
		}

		void AnimateAlpha(float newValue)
		{
			creditsCanvasGroup.alpha = newValue;
		}

		/// <summary>
		/// This is what makes the panel visible and starts autoscroll after Open, with a fresh
		/// delay. Nothing in this class calls it.
		/// </summary>
		public void OpenedAnimationEvent()
		{
			autoscrollEnabled = true;
			autoscrollTimer = AUTOSCROLL_DELAY;

			AnimateCanvasGroupAlpha(0f, 1f);
		}

		/// <summary>
		/// Pauses autoscroll while the scroll view is held.
		/// </summary>
		public void ScrollRectPointerDown()
		{
			autoscrollEnabled = false;
		}

		/// <summary>
		/// Releasing restarts the full delay before autoscroll resumes.
		/// </summary>
		public void ScrollRectPointerUp()
		{
			autoscrollEnabled = true;
			autoscrollTimer = AUTOSCROLL_DELAY;
		}
	}
}
