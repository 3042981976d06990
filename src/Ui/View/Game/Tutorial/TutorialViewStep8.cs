using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    /// <summary>
    /// Tutorial step for confirming the first tower purchase; it reuses the purchase title and adds
    /// a localized confirm caption. It then calls the base sorting override.
    /// </summary>
    public class TutorialViewStep8 : TutorialViewStepBase
    {
        public Text titleText;
        public Text middleText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.PURCHASE_YOUR_FIRST_TOWER;
            middleText.text = I2.Loc.ScriptLocalization.CONFIRM;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
