/*
 * Holds the inspector-assigned references of the survival game-over screen: labels for current and
 * highest round, stopped zombies, the time view, and the bonus, continue and no-ads controls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class GameOverSurvivalView : MonoBehaviour
    {
        public Text gameOverText;
        public Text levelText;
        public DifficultyLabelView difficultyLabelView;

        public Text currentRoundLabelText;
        public Text currentRoundNumberText;

        public Text highestRoundLabelText;
        public Text highestRoundNumberText;

        public GameOverTimeView timeView;

        public Text stoppedZombiesLabelText;
        public Text stoppedZombiesNumberText;

        [Space(10)]
        public Text noAdsButtonText;
        public Text bonusButtonText;
        public Text continueButtonText;

        public Image bonusArrowImage;
        public Button noAdsButton;
    }
}
