/*
 * Tutorial step whose single localized title explains rotating the view with two fingers. It then
 * applies the base sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep4 : TutorialViewStepBase
    {
        public Text titleText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.ROTATE_TWO_FINGERS_TO_ROTATE_VIEW;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
