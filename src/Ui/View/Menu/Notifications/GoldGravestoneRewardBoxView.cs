/*
 * Fills the golden-grave event panel with a localized title, a hint line naming the levels and
 * rounds that have golden graves, and the gold paid for each grave. The level and round lists are
 * built as comma-separated strings from the event model.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Core.Models.GameplayEvents;

namespace LORRETEC.Ui.View.Menu.Notifications
{
    public class GoldGravestoneRewardBoxView : MonoBehaviour
    {
        public Text findGraveText;
        public Text hintText;
        public Text coinsText;
        public Text eachText;

        public void UpdateView(BaseGameplayEvent baseModel, GameplayEventViewType viewType)
        {
            // The cast throws InvalidCastException for any other event type. EventNotificationBox
            // calls this only for GoldGravestoneGameplayEvent.
            var model = (GoldGravestoneGameplayEvent)baseModel;

            eachText.text = I2.Loc.ScriptLocalization.EACH;
            findGraveText.text = I2.Loc.ScriptLocalization.NOTIFICATION_FIND_THE_GOLDEN_GRAVES;

            // Built from the localized words plus the lists; levels {1, 3} and rounds "<2, 5, 8<"
            // give "Hint: LEVELS 1, 3  ROUNDS <2, 5, 8<" in English-like wording.
            hintText.text = string.Format("{0}: {1} {2}  {3} {4}",
                I2.Loc.ScriptLocalization.Hint,
                I2.Loc.ScriptLocalization.Levels.ToUpper(),
                GenerateLevelsString(model),
                I2.Loc.ScriptLocalization.ROUNDS,
                GenerateRoundsString(model));

            coinsText.text = "+" + model.gold;
        }

        private string GenerateRoundsString(GoldGravestoneGameplayEvent model)
        {
            // A roundAfter of 0 short-circuits to the localized "all" word and ignores rounds and
            // roundBefore.
            if (model.roundAfter == 0)
            {
                return I2.Loc.ScriptLocalization.ALL;
            }

            var result = new System.Text.StringBuilder(30);

            // Null rounds are treated as empty, and the list is sorted ascending into a new array.
            var rounds = model.rounds == null ? new int[0] : model.rounds;
            rounds = rounds.OrderBy(r => r).ToArray();

            // A value of -1 in roundBefore or roundAfter means that bound is absent. Example:
            // roundBefore 2, rounds {8, 5}, roundAfter 10 gives "<2, 5, 8, 10<".
            if (model.roundBefore != -1)
            {
                result.Append("<" + model.roundBefore);
            }

            for (int i = 0; i < rounds.Length; i++)
            {
                // A separator is added only after something is already written, so the string
                // never starts with a comma.
                if (result.Length > 0)
                {
                    result.Append(", ");
                }

                result.Append(rounds[i]);
            }

            if (model.roundAfter != -1)
            {
                if (result.Length > 0)
                {
                    result.Append(", ");
                }

                result.Append(model.roundAfter + "<");
            }

            return result.ToString();
        }

        private string GenerateLevelsString(GoldGravestoneGameplayEvent model)
        {
            var result = new System.Text.StringBuilder(30);

            // Levels keep the model's order; unlike rounds, they are not sorted.
            for (int i = 0; i < model.levels.Length; i++)
            {
                if (result.Length > 0)
                {
                    result.Append(", ");
                }

                result.Append(model.levels[i]);
            }

            return result.ToString();
        }
    }
}
