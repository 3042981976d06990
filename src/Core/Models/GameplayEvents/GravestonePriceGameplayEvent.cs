using UnityEngine;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [System.Serializable]
    public class GravestonePriceGameplayEvent : BaseGameplayEvent
    {
        public bool overrideGeneric;
        public int genericPrice;
        public bool overrideCharacter;
        public int characterPrice;

        /// <summary>
        /// Gets the gravestone price. Normal price is returned if event is not active or overrides are switched off.
        /// </summary>
        /// <param name="isGenericZombie">If set to <c>true</c> then price for generic zombie will be returned. In other case price for character zombie will be returned.</param>
        /// <param name="normalPrice">Normal gravestone price (basic price with bonuses, before event manipulation).</param>
        /// <returns>Price of gravestone after applying game event.</returns>
        public int GetGravestonePrice(bool isGenericZombie, int normalPrice)
        {
            if (IsActive == false)
                return normalPrice;

            if (isGenericZombie)
            {
                if (overrideGeneric == false)
                    return normalPrice;

                return genericPrice;
            }
            else
            {
                if (overrideCharacter == false)
                    return normalPrice;

                return characterPrice;
            }
        }

        public override GameplayEventViewType GetMaxView()
        {
            if (overrideGeneric && overrideCharacter && genericPrice != characterPrice)
                return GameplayEventViewType.Middle;
            else
                return GameplayEventViewType.Small;
        }

        public override void PrintToLog()
        {
            Debug.Log("GravestonePriceGameplayEvent.PrintToLog()");
            Debug.Log("overrideGeneric:" + overrideGeneric);
            Debug.Log("genericPrice:" + genericPrice);
            Debug.Log("overrideCharacter:" + overrideCharacter);
            Debug.Log("characterPrice:" + characterPrice);

            base.PrintToLog();
        }
    }
}
