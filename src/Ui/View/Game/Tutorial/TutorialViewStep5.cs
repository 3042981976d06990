/*
 * Tutorial step whose single localized title names the reset view control. It then calls the base
 * step to apply any sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep5 : TutorialViewStepBase
    {
        public Text titleText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.RESET_VIEW;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
