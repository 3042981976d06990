/*
 * Base for every tutorial step view; subclasses set their texts and then call UpdateView here to
 * optionally force the canvas sorting order.
 */
using UnityEngine;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class TutorialViewStepBase : MonoBehaviour
    {
        public Canvas canvas;
        
        public virtual void UpdateView(int overrideSortingOrder = -1)
        {
            // -1 means keep the canvas's own sorting; a missing canvas also skips the override.
            if (overrideSortingOrder != -1 && canvas != null)
            {
                canvas.overrideSorting = true;
                canvas.sortingOrder = overrideSortingOrder;
            }
        }
    }
}
