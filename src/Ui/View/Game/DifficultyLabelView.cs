/*
 * Shows a game difficulty as localized text and a matching sprite. The text is always set, while a
 * difficulty not handled by the switch keeps the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models;
using I2.Loc;

namespace LORRETEC.Ui.View.Game
{
    public class DifficultyLabelView : MonoBehaviour
    {
        public Sprite easySptire;
        public Sprite normalSptire;
        public Sprite hardSptire;
        public Sprite zombiedSptire;

        public Text difficultyText;
        public Image difficultyImage;
        
        public void UpdateView(GameDifficultyType difficulty)
        {
            difficultyText.text = difficulty.GetLocalization();

            switch (difficulty)
            {
                case GameDifficultyType.Easy:
                    difficultyImage.sprite = easySptire;
                    break;
                case GameDifficultyType.Normal:
                    difficultyImage.sprite = normalSptire;
                    break;
                case GameDifficultyType.Hard:
                    difficultyImage.sprite = hardSptire;
                    break;
                case GameDifficultyType.ZombiED:
                    difficultyImage.sprite = zombiedSptire;
                    break;
                // Unmatched difficulties leave the image unchanged.
                default:
                    break;
            }
        }

    }
}
