using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    /// <summary>
    /// Tutorial step guiding tower placement with a localized title and three instruction lines.
    /// The lines cover dragging into the level, positioning over the grid and letting go. It then
    /// calls the base step for the sorting override.
    /// </summary>
    public class TutorialViewStep9 : TutorialViewStepBase
    {
        public Text titleText;
        public Text topText;
        public Text middleText;
        public Text bottomText;

        public override void UpdateView(int overrideSortingOrder = -1)
        {
            titleText.text = I2.Loc.ScriptLocalization.PLACE_YOUR_TOWER;
            topText.text = I2.Loc.ScriptLocalization.HOLD_AND_DRAG_INTO_THE_LEVEL;
            middleText.text = I2.Loc.ScriptLocalization.POSITION_OVER_GRID;
            bottomText.text = I2.Loc.ScriptLocalization.ONCE_POSITIONED_LET_GO;

            base.UpdateView(overrideSortingOrder);
        }
    }
}
