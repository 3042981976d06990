/*
 * Maps a TargetOrder value to its localized label; unlike the other localization helpers this is a
 * plain static method, called as TargetOrderSctrings.GetLocalizedString(order).
 */
using I2.Loc;
namespace LORRETEC.Game.Model
{
    public static class TargetOrderSctrings
    {
        public static string GetLocalizedString(TargetOrder targetOrder)
        {
            switch (targetOrder)
            {
                case TargetOrder.Closest:
                    return ScriptLocalization.CLOSEST;

                case TargetOrder.Strongest:
                    return ScriptLocalization.STRONGEST;

                case TargetOrder.Weakest:
                    return ScriptLocalization.WEAKEST;
            }

            // Values other than Closest, Strongest and Weakest yield an empty string.
            return string.Empty;
        }
    }
}
