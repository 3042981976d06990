/*
 * Tutorial step whose single localized title explains pinch zooming. It then calls the base step
 * to apply any sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep3 : TutorialViewStepBase
    {
        public Text titleText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.PINCH_TO_ZOOM_IN_AND_OUT;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
