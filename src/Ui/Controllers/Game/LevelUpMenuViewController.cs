/*
 * Fills a level-up popup from the player's current level and closes it through the navigation
 * stack. SetControllerData stores the navigation item and close callback, then UpdateView chooses
 * between showing a level unlock and a tower upgrade unlock. CloseButtonTapped asks the navigation
 * manager to hide the item and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using LORRETEC.Core.Models;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui.Controllers.Game
{
    public class LevelUpMenuViewController : MonoBehaviour
    {
        public static readonly string ResourcePath = "ViewControllers/LevelUpMenuViewController";

        private NavigationItem self;
        private System.Action closeAction;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }

        [SerializeField] private Text levelUpText;
        [SerializeField] private Text playerLevelNumberText;
        [SerializeField] private Text playerUnlockedLevelText;
        [SerializeField] private Text towerUpgradeText;
        [SerializeField] private Text unlockedText;
        [SerializeField] private GameObject levelUnlockContainer;
        [SerializeField] private GameObject towerUpgradeUnlockContainer;

        public void SetControllerData(NavigationItem self, System.Action closeAction)
        {
            this.self = self;
            this.closeAction = closeAction;
            UpdateView();
        }

        private void UpdateView()
        {
            int playerLevel = DataManager.PlayerData.GetLevel();
            bool isEvenLevel = false;
            // Levels above the max upgrade count always show the level unlock; at or below it,
            // even levels show the tower upgrade. With a max of 10, level 4 shows the upgrade,
            // level 5 shows the level unlock, and level 12 shows the level unlock.
            if (playerLevel <= DataManager.GetMaxUpgradeCount())
            {
                isEvenLevel = playerLevel % 2 == 0;
            }

            levelUpText.text = ScriptLocalization.LEVEL_UP_E;
            playerLevelNumberText.text = playerLevel.ToString();
            playerUnlockedLevelText.text = string.Format("{0} {1}", ScriptLocalization.LEVEL, playerLevel);
            towerUpgradeText.text = ScriptLocalization.TOWER_UPGRADE;
            unlockedText.text = isEvenLevel ? ScriptLocalization.UNLOCKED__FOR_UPGRADE_ : ScriptLocalization.UNLOCKED__FOR_LEVEL_;
            // Exactly one of the two containers is active, keyed by the same flag that picks the
            // unlocked text.
            levelUnlockContainer.SetActive(!isEvenLevel);
            towerUpgradeUnlockContainer.SetActive(isEvenLevel);
        }

        private void Close()
        {
            // The hide request is made before the callback runs.
            NavigationManager.HideNavigationItem(self);

            if (closeAction != null)
            {
                closeAction();
            }
        }

        // Button Actions
        public void CloseButtonTapped()
        {
            Close();
        }
    }
}
