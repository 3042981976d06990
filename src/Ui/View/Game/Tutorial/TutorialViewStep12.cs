using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    /// <summary>
    /// Tutorial step that explains the in-round HUD by filling a title and four corner captions
    /// with localized text. The corners cover health, coin bank, round start and round speed. It
    /// then calls the base step for any sorting-order override.
    /// </summary>
    public class TutorialViewStep12 : TutorialViewStepBase
    {
        public Text titleText;
        public Text topLeftText;
        public Text topRightText;
        public Text bottomLeftText;
        public Text bottomRightText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.STOP_THE_ZOMBIES;
            topLeftText.text = I2.Loc.ScriptLocalization.YOUR_HEALTH;
            topRightText.text = I2.Loc.ScriptLocalization.COIN_BANK;
            bottomLeftText.text = I2.Loc.ScriptLocalization.START_ROUND;
            bottomRightText.text = I2.Loc.ScriptLocalization.THIS_CONTROLS_ROUND_SPEED;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
