/*
 * Difficulty picker view that shows or hides its game object and sets localized captions for four
 * difficulty buttons. It forwards button taps to a callback. The owner registers the callback
 * through SetSelectAction. Each tap handler then invokes it with its own GameDifficultyType, from
 * Easy through ZombiED.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models;

namespace LORRETEC.Ui.View.Menu
{
    public class DifficultyMenuView : MonoBehaviour
    {
        public Text easyButtonText;
        public Text normalButtonText;
        public Text hardButtonText;
        public Text zombiedButtonText;

        private Action<GameDifficultyType> selectDifficultyAction;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces any earlier callback; only the last action set receives taps.
        /// </summary>
        public void SetSelectAction(Action<GameDifficultyType> selectDifficultyAction)
        {
            this.selectDifficultyAction = selectDifficultyAction;
        }

        /// <summary>
        /// Captions are set only when this is called, so it must be called again after a language
        /// change to refresh them.
        /// </summary>
        public void UpdateView()
        {
            easyButtonText.text = I2.Loc.ScriptLocalization.DIFFICULTY_EASY;
            normalButtonText.text = I2.Loc.ScriptLocalization.DIFFICULTY_NORMAL;
            hardButtonText.text = I2.Loc.ScriptLocalization.DIFFICULTY_HARD;
            zombiedButtonText.text = I2.Loc.ScriptLocalization.DIFFICULTY_ZOMBIED;
        }

        public void EasyButtonTapped()
        {
            // Taps before SetSelectAction, or after it was given null, are ignored rather than
            // throwing; the same guard is in each tap handler.
            if(selectDifficultyAction != null)
            {
                selectDifficultyAction(GameDifficultyType.Easy);
            }
        }

        public void NormalButtonTapped()
        {
            if(selectDifficultyAction != null)
            {
                selectDifficultyAction(GameDifficultyType.Normal);
            }
        }

        public void HardButtonTapped()
        {
            if(selectDifficultyAction != null)
            {
                selectDifficultyAction(GameDifficultyType.Hard);
            }
        }

        public void ZombiedButtonTapped()
        {
            if(selectDifficultyAction != null)
            {
                selectDifficultyAction(GameDifficultyType.ZombiED);
            }
        }
    }
}
