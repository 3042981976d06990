/*
 * Shows a double-income notification as either a double-coins or a double-experience box, never
 * both. UpdateView casts the event to DoubleIncomesGameplayEvent and reads doubleGold. It forces
 * experience on the Second view, toggles the two containers to match and then fills only the
 * visible container's texts.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class DoubleRewardBoxView : MonoBehaviour
    {
        [Header("Double Coin")]
        public GameObject doubleCoinContainer;
        public Text doubleCoinsText;
        public Text doubleCoinInfoText;

        [Header("Double Exp")]
        public GameObject doubleExpContainer;
        public Text doubleExpText;
        public Text doubleExpInfoText;
       
        public void UpdateView(BaseGameplayEvent baseModel, GameplayEventViewType viewType)
        {
            // The cast assumes a DoubleIncomesGameplayEvent; another event type throws
            // InvalidCastException.
            var doubleGold = ((DoubleIncomesGameplayEvent)baseModel).doubleGold;

            if(viewType == GameplayEventViewType.Second)
            {
                // The Second view always shows double experience, so an event with double coins
                // uses the First view for coins and the Second for experience.
                doubleGold = false;
            }
        
            // Exactly one container is active; the hidden container's texts are left as they were.
            doubleCoinContainer.SetActive(doubleGold);
            doubleExpContainer.SetActive(!doubleGold);

            if(doubleGold)
            {
                doubleCoinsText.text = I2.Loc.ScriptLocalization.NOTIFICATION_DOUBLE_COINS;
                doubleCoinInfoText.text = I2.Loc.ScriptLocalization.NOTIFICATION_Double_all_coin_earned;
            }
            else
            {
                doubleExpText.text = I2.Loc.ScriptLocalization.NOTIFICATION_DOUBLE_EXP;
                doubleExpInfoText.text = I2.Loc.ScriptLocalization.NOTIFICATION_Double_all_EXP_earned;
            }
        }
    }
}
