/*
 * Tutorial step whose single localized title tells the player to swipe to move the view. It then
 * applies the base sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep2 : TutorialViewStepBase
    {
        public Text titleText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.SWIPE_TO_MOVE_VIEW;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
