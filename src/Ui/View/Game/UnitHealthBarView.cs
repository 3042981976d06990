/*
 * Component holding references to a unit's name text and its health and shield sliders.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class UnitHealthBarView : MonoBehaviour
    {
        public Text text;
        public Slider health;
        public Slider shield;
    }
}
