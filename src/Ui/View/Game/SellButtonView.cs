/*
 * Holds the sell label and the sell price text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class SellButtonView : MonoBehaviour
    {
        public Text sellText;
        public Text sellCostText;
    }
}
