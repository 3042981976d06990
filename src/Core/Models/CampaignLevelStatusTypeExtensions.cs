/*
 * Turns a level status into stars: its numeric value minus one, clamped to 0–3, so 4 gives 3 and 0
 * gives 0.
 */
using UnityEngine;

namespace LORRETEC.Core.Models
{
    public static class CampaignLevelStatusTypeExtensions
    {
        public static int GetStarsCount(this CampaignLevelStatusType status)
        {
            return Mathf.Clamp((int)status - 1, 0, 3);
        }
    }
}
