/*
 * Holds the inspector-assigned references of the campaign level-cleared screen: three star images,
 * the difficulty label, time view and no-ads button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class GameOverCampaignPassLevelView : MonoBehaviour
    {
        public Text levelClearedText;
        public DifficultyLabelView difficultyLabelView;

        public Image star1;
        public Image star2;
        public Image star3;

        public GameOverTimeView timeView;

        [Space(10)]
        public Button noAdsButton;
        public Text noAdsButtonText;
    }
}
