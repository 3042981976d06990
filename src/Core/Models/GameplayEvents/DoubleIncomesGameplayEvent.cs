/*
 * Doubles gold and experience rewards independently while the event is active, each behind its own
 * flag. An inactive event or a cleared flag returns the amount unchanged, so 150 gold stays 150 or
 * becomes 300.
 */
using System;
using UnityEngine;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [Serializable]
    public class DoubleIncomesGameplayEvent : BaseGameplayEvent
    {
        public bool doubleExperience;
        public bool doubleGold;

        public int GetGoldIncome(int initialGold)
        {
            if (!IsActive || !doubleGold)
            {
                return initialGold;
            }
            return initialGold * 2;
        }

        public float GetExpIncome(float initialExp)
        {
            if (!IsActive || !doubleExperience)
            {
                return initialExp;
            }
            return initialExp * 2;
        }

        /// <summary>
        /// Picks the Second view only when both experience and gold are doubled, whatever the
        /// active status.
        /// </summary>
        public override GameplayEventViewType GetMaxView()
        {
            return doubleExperience && doubleGold ? GameplayEventViewType.Second : GameplayEventViewType.First;
        }

        public override void PrintToLog()
        {
            Debug.Log("DoubleIncomesGameplayEvent.PrintToLog()");
            Debug.Log("doubleExperience:"+ doubleExperience);
            Debug.Log("doubleGold:" + doubleGold);
            base.PrintToLog();
        }
    }
}
