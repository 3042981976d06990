/*
 * Backpack reward data: gold, health and experience, on top of the base event status fields.
 */
namespace LORRETEC.Core.Models.GameplayEvents
{
    public class BackpackRewardGameplayEvent : BaseGameplayEvent
    {
        public int backpackGold;
        public int backpackHealth;
        public int xp;
    }
}
