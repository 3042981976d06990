/*
 * Holds one daily reward tile's day label and its locked, active and complete state containers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Menu
{
    public class RewardDayView : MonoBehaviour
    {
        public Text dayText;

        public GameObject lockedContainer;
        public GameObject activeContainer;
        public GameObject completeContainer;
    }
}
