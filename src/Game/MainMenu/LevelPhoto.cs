/*
 * Represents one selectable level in the menu. A tap calls the selected action with this photo. A
 * choice in the optional difficulty menu calls the start action with this photo and the chosen
 * difficulty. Initialize sets both actions, and before it runs, taps and choices do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models;
using LORRETEC.Game.Camera;
using LORRETEC.Game.Effects;
using LORRETEC.Ui.View.Menu;

namespace LORRETEC.Game.MainMenu
{
	[RequireComponent(typeof(TouchListener))]
	[RequireComponent(typeof(ScaleAnimation))]
	public class LevelPhoto : MonoBehaviour
	{
		public int levelNumber;

		public Text roundText;
		public DifficultyMenuView difficultyMenu;
		public LevelRatingStarsView levelRatingStars;

		public Renderer[] renderers;

		private TouchListener touchListener;
		private ScaleAnimation scaleAnimation;

		private Action<LevelPhoto> selectedAction;
		private Action<LevelPhoto, GameDifficultyType> startLevelAction;

		private void Awake()
		{
			// RequireComponent guarantees that both components exist, and Awake runs before
			// OnEnable, so the subscription there has a listener to attach to.
			touchListener = gameObject.GetComponent<TouchListener>();
			scaleAnimation = gameObject.GetComponent<ScaleAnimation>();
		}

		private void OnEnable()
		{
			touchListener.Tapped += TappedHandler;
		}

		private void OnDisable()
		{
			touchListener.Tapped -= TappedHandler;
		}

		public void Initialize(Action<LevelPhoto> selectedAction, Action<LevelPhoto, GameDifficultyType> startLevelAction)
		{
			this.selectedAction = selectedAction;
			this.startLevelAction = startLevelAction;

			// The difficulty menu is optional, and without it this photo can only be selected,
			// never started.
			if (difficultyMenu != null)
			{
				difficultyMenu.SetSelectAction(StartLevel);
			}
		}

		// Start animation.
		public void StartAnimation(Action callback)
		{
			// Scales from the current local scale toward 1.2 on each axis over 0.1, passing the
			// callback through.
			scaleAnimation.StartAnimation(transform.localScale, new Vector3(1.2f, 1.2f, 1.2f), 0.1f, 1, callback);
		}

		// Tapped handler.
		private void TappedHandler(object sender, EventArgs e)
		{
			if (selectedAction != null)
				selectedAction(this);
		}

		// Start current level.
		private void StartLevel(GameDifficultyType difficulty)
		{
			if (startLevelAction != null)
				startLevelAction(this, difficulty);
		}
	}
}
