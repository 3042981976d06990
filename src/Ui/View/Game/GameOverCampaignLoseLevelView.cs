/*
 * Holds the inspector-assigned text, buttons and sub-views of the campaign level-lost screen. It
 * has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class GameOverCampaignLoseLevelView : MonoBehaviour
    {
        public Text gameOverText;
        public DifficultyLabelView difficultyLabelView;

        public Text levelText;

        public Text completedRoundLabelText;
        public Text completedRoundNumberText;

        public GameOverTimeView timeView;

        [Space(10)]
        public Text continueButtonText;
        public Button noAdsButton;
        public Text noAdsButtonText;
    }
}
