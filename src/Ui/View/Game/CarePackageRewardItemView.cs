/*
 * Holds the label, count and two exchange buttons with their texts for one care package reward
 * row. Callers fill in and wire these fields themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.ScriptableObjects;

namespace LORRETEC.Ui.View.Game {

    public class CarePackageRewardItemView : MonoBehaviour {

        public Text labelText;
        public Text countText;

        public Text exchangeButtonText1;
        public Text exchangeButtonText2;

        public Button exchangeButton1;
        public Button exchangeButton2;

    }

}
