/*
 * Tutorial step introducing the defense shop. It sets a localized title, a caption naming the shop
 * and a hint to swipe up and down to browse, then calls the base step for the sorting override.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStep6 : TutorialViewStepBase
    {
        public Text titleText;
        public Text middleText;
        public Text bottomText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.NOW_IT_IS_TIME_TO_BUILD_YOUR_DEFENSES;
            middleText.text = I2.Loc.ScriptLocalization.THIS_IS_YOUR_DEFENSE_SHOP;
            bottomText.text = I2.Loc.ScriptLocalization.SWIPE_UP_AND_DOWN_TO_BROWSE;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
