/*
 * Holds the text element of a grave reward display.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class GraveRewardView : MonoBehaviour
    {
        public Text text;


    }
}
