/*
 * Tutorial step prompting a tower upgrade: it sets localized title, tap-on-tower hint and upgrade
 * caption. It then calls the base step so a requested sorting order is applied.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep11 : TutorialViewStepBase
    {
        public Text titleText;
        public Text middleText;
        public Text bottomText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.TIME_TO_UPGRADE_YOUR_DEFENSE;
            middleText.text = I2.Loc.ScriptLocalization.TAP_ON_TOWER;
            bottomText.text = I2.Loc.ScriptLocalization.UPGRADE;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
