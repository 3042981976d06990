/*
 * Fills the grave price event panel with a localized label naming the affected graves and the
 * coins paid for each. The view type and the model's override flags decide which label and which
 * price are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class GravestonePriceOverrideBoxView : MonoBehaviour
    {
        public Text zombieGravesText;
        public Text coinsText;
        public Text eachText;

        public void UpdateView(BaseGameplayEvent baseModel, GameplayEventViewType viewType)
        {
            var model = (GravestonePriceGameplayEvent)baseModel;

            eachText.text = I2.Loc.ScriptLocalization.EACH;

            var allGenericZombiesText = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_GENERIC_ZOMBIE_GRAVES;
            var allSpecialZombiesText = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_SPECIAL_ZOMBIE_GRAVES;
            var allZombiesText = I2.Loc.ScriptLocalization.NOTIFICATION_ALL_ZOMBIE_GRAVES;

            // In the First view, equal prices with both flags set show the all-graves label
            // (character 5, generic 5 gives +5). Unequal prices show only the generic label and
            // price (character 8, generic 5 gives +5). Generic alone shows generic, and any other
            // case shows the special label with characterPrice.
            if (viewType == GameplayEventViewType.First)
            {
                if (model.overrideCharacter && model.overrideGeneric)
                {
                    if (model.characterPrice == model.genericPrice)
                    {
                        UpdateComponents(allZombiesText, model.genericPrice);
                    }
                    else
                    {
                        UpdateComponents(allGenericZombiesText, model.genericPrice);
                    }
                }
                else if (model.overrideGeneric)
                {
                    UpdateComponents(allGenericZombiesText, model.genericPrice);
                }
                else
                {
                    UpdateComponents(allSpecialZombiesText, model.characterPrice);
                }
            }

            // The Second view always shows the special-graves label with characterPrice, whatever
            // the flags say.
            if (viewType == GameplayEventViewType.Second)
            {
                UpdateComponents(allSpecialZombiesText, model.characterPrice);
            }
        }

        /// <summary>
        /// If viewType is neither First nor Second, this is never called and both texts keep their
        /// previous values.
        /// </summary>
        private void UpdateComponents(string textString, int coins)
        {
            zombieGravesText.text = textString;
            coinsText.text = "+" + coins;
        }
    }
}
