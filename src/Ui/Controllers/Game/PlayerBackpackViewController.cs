/*
 * Shows the player's stored gold and health packs during a round and lets the player spend them
 * through callbacks supplied by the caller. Opening sets the animator's open flag and closing
 * clears it. The animation event component then calls Close, which runs the close callback and
 * hides the item. Using gold passes the whole balance to the callback and zeroes it. Using a
 * health pack decrements the count and records the round, which gates the next use.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using LORRETEC.Core.Managers;
using LORRETEC.Core.Models;
using LORRETEC.Events;

namespace LORRETEC.Ui.Controllers.Game
{
    public class PlayerBackpackViewController : MonoBehaviour
    {
        public const string K_OPEN = "open";

        public static readonly string ResourcePath = "ViewControllers/PlayerBackpackViewController";

        public Animator animator;
        public Text titleText;
        public Text goldAmountText;
        public Text healthAmountText;
        public Text useGoldButtonText;
        public Text useHealthButtonText;
        public Button useGoldActiveButton;
        public Button useHealthActiveButton;
        public Image useGoldDisabledImage;
        public Image useHealthDisabledImage;

        private NavigationItem self;
        private System.Action closeAction;

        private System.Action<int> addGoldAction;
        private System.Action addHealthAction;
        private int currentRound;

        [Header("Settings")]
        public int healthRoundlimit = 10;

        private NavigationManager NavigationManager { get { return GameManager.Instance.NavigationManager; } }
        private DataManager DataManager { get { return GameManager.Instance.DataManager; } }

        // View Controller API
        public void SetControllerData(NavigationItem self, System.Action<int> addGoldAction, System.Action addHealthAction, System.Action closeAction, int currentRound)
        {
            this.self = self;
            this.closeAction = closeAction;
            this.addGoldAction = addGoldAction;
            this.addHealthAction = addHealthAction;
            this.currentRound = currentRound;

            // Close is registered with the animation event, so the close-out happens when the
            // closing animation signals, not when the button is tapped.
            this.animator.GetComponent<PlayerBackpackAnimationEvent>().SetCloseCallback(this.Close);
            animator.SetBool(K_OPEN, true);

            UpdateView();
        }

        private void UpdateView()
        {
            PlayerBackpack playerBackpack = DataManager.PlayerData.playerBackpack;

            // player backpack data
            goldAmountText.text = playerBackpack.gold.ToString();
            healthAmountText.text = playerBackpack.healthPacksCount.ToString();

            // texts
            titleText.text = ScriptLocalization.INVENTORY;
            useGoldButtonText.text = ScriptLocalization.USE;
            useHealthButtonText.text = ScriptLocalization.USE;

            // Gold is usable from round 1 onward whenever any is stored. A health pack also needs
            // either no earlier use (-1) or enough rounds passed: with a limit of 10 and a last
            // use in round 3, the button enables again at round 13.
            bool activeGold = playerBackpack.gold > 0 && currentRound > 0;
            bool activeHealth = playerBackpack.healthPacksCount > 0 && currentRound > 0 && (playerBackpack.healthPackRoundUsed == -1 || currentRound >= (playerBackpack.healthPackRoundUsed + healthRoundlimit));

            useGoldActiveButton.gameObject.SetActive(activeGold);
            useHealthActiveButton.gameObject.SetActive(activeHealth);

            useGoldDisabledImage.gameObject.SetActive(!activeGold);
            useHealthDisabledImage.gameObject.SetActive(!activeHealth);
        }

        private void Close()
        {
            if (closeAction != null)
			{
				closeAction();
			}

            NavigationManager.HideNavigationItem(self);
        }

        // Button Actions
        public void CloseButtonTapped()
        {
            // Use animator to call close callback through event
            animator.SetBool(K_OPEN, false);
        }

        public void UseGoldButtonTapped()
        {
            if (addGoldAction != null)
            {
                // The whole balance is handed over before it is zeroed and saved; nothing happens
                // if no gold callback was given.
                addGoldAction(DataManager.PlayerData.playerBackpack.gold);
                DataManager.PlayerData.playerBackpack.gold = 0;
                DataManager.SavePlayerData();
                UpdateView();
                CloseButtonTapped();
            }
        }

        public void UseHealthButtonTapped()
        {
            if (addHealthAction != null)
            {
                addHealthAction();
                DataManager.PlayerData.playerBackpack.healthPacksCount--;
                // Recording the round starts the cooldown that UpdateView checks.
                DataManager.PlayerData.playerBackpack.healthPackRoundUsed = currentRound;
                DataManager.SavePlayerData();
                UpdateView();
                CloseButtonTapped();
            }
        }
    }
}
