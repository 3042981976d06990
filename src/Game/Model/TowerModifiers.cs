/*
 * Temporary tower modifiers that reset through Clear once their rounds run out. Before the first
 * Clear the fields hold their defaults, so powerModificator is 0 and IsPowerModified reports true.
 */
using UnityEngine;
using System;

namespace LORRETEC.Game.Model
{
    public class TowerModifiers
    {
        public float powerModificator;
        // количество оставшихся раундов до исчезновения
        public int roundLeft;
        // может ли башня стрелять
        public bool canFiring;

        public void Clear()
        {
            powerModificator = 1;
            roundLeft = 0;
            canFiring = true;
        }

        public void NextWave()
        {
            // Example: roundLeft 2 clears on the second call, and roundLeft 0 drops to -1 and
            // clears at once.
            roundLeft--;
            if (roundLeft <= 0)
            {
                Clear();
            }
        }

        public bool IsPowerModified()
        {
            return !powerModificator.Equals(1);
        }
    }
}
