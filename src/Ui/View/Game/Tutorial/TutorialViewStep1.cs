/*
 * Opening tutorial step that sets its title, body and the skip and next button captions from
 * localized strings. It then lets the base step apply any sorting-order override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep1 : TutorialViewStepBase
    {
        public Text titleText;
        public Text contentText;
        public Text skipButtonText;
        public Text nextButtonText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.LETS_WALK_YOU_THROUGH_THE_BASICS;
            contentText.text = I2.Loc.ScriptLocalization.FOLLOW_EACH_STEP_TO_BECOME_A_PRO;
            skipButtonText.text = I2.Loc.ScriptLocalization.SKIP;
            nextButtonText.text = I2.Loc.ScriptLocalization.NEXT;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
