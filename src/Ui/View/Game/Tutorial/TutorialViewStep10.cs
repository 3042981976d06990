/*
 * Tutorial step that shows localized title and bottom text about moving a placed tower by press
 * and hold. It then calls the base step for the sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep10 : TutorialViewStepBase
    {
        public Text titleText;
        public Text bottomText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.MOVE_YOUR_TOWER;
            bottomText.text = I2.Loc.ScriptLocalization.PRESS_AND_HOLD_TOWER_TO_MOVE_IT;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
