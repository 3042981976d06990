/*
 * Decides whether a gold gravestone may spawn. CanSpawnGoldGravestone requires four things: the
 * event is active, the level is listed, the round passes the round restrictions, and a random roll
 * succeeds. The roll works in one of two modes. When numberPerRound is set, spawns are spread over
 * the wave in proportion to kills; otherwise a fixed chance applies until a total count is
 * reached.
 */
using System.Linq;
using UnityEngine;

namespace LORRETEC.Core.Models.GameplayEvents
{
    [System.Serializable]
    public class GoldGravestoneGameplayEvent : BaseGameplayEvent
    {
        /// <summary>
        /// Marks roundAfter, roundBefore or numberPerRound as unused.
        /// </summary>
        public const int RESTRICTION_DISABLED = -1;

        // examples: 10, 20, 30
        public int gold;
        // will be spawned at levels: 1, 3, 5, 7
        public int[] levels;
        public int number;
        // min: 0, max: 1
        public float probability;
        public int numberPerRound;

        // round restrictions, you can use one of them, or all of them if needed
        public int roundAfter;
        public int roundBefore;
        public int[] rounds;

        public bool CanSpawnGoldGravestone(int level, int currentRound, int goldenGraveSpawned, int goldenGraveSpawnedInCurrentWave, int totalZombiesInWave, int totalKilledZombiesInCurrentWave)
        {
            if (IsActive == false)
                return false;

            // The && chain short-circuits, so the random roll in ShouldBeSpawned is made only
            // after the level and round checks pass.
            return levels.Contains(level) && IsAvailableInRound(currentRound) && ShouldBeSpawned(goldenGraveSpawned, goldenGraveSpawnedInCurrentWave, totalZombiesInWave, totalKilledZombiesInCurrentWave);
        }

        public override void PrintToLog()
        {
            Debug.Log("GoldGravestoneGameplayEvent.PrintToLog()");
            Debug.Log("goldGravestone:" + gold);
            Debug.Log("levels:" + string.Join(",", new System.Collections.Generic.List<int>(levels).ConvertAll(i => i.ToString()).ToArray()));
            Debug.Log("number:" + number);
            Debug.Log("numberPerRound:" + numberPerRound);
            Debug.Log("probability:" + probability);
            Debug.Log("roundAfter:" + roundAfter);
            Debug.Log("roundBefore:" + roundBefore);

            if (rounds != null)
                Debug.Log("rounds:" + string.Join(",", new System.Collections.Generic.List<int>(rounds).ConvertAll(i => i.ToString()).ToArray()));
            else
                Debug.Log("rounds:null");

            base.PrintToLog();
        }


        /// <summary>
        /// The restrictions are alternatives, and passing any one of them allows the round: with
        /// roundAfter 5, roundBefore disabled and rounds {2}, rounds 2 and 6 are allowed but round
        /// 4 is not.
        /// </summary>
        private bool IsAvailableInRound(int round)
        {
            if (roundAfter != RESTRICTION_DISABLED)
                if (round > roundAfter)
                    return true;

            if (roundBefore != RESTRICTION_DISABLED)
                if (round < roundBefore)
                    return true;

            if (rounds != null)
                return rounds.Contains(round);

            // With every restriction disabled and rounds null, no round is allowed.
            return false;
        }

        private bool ShouldBeSpawned(int goldenGraveSpawned, int goldenGraveSpawnedInCurrentWave, int totalZombiesInWave, int totalKilledZombiesInCurrentWave)
        {
            // When numberPerRound is disabled, each call instead rolls against probability, but
            // only while goldenGraveSpawned is below number.
            if (numberPerRound != RESTRICTION_DISABLED)
            {

                // Kills needed per gravestone: 30 zombies in the wave with numberPerRound 3 gives
                // 10.
                float numberMax = (float)totalZombiesInWave / (float)numberPerRound;

                // Gravestones earned so far by kills: 15 kills at 10 per gravestone gives 1.5.
                float currentnumber = (float)totalKilledZombiesInCurrentWave / numberMax;

                if (goldenGraveSpawnedInCurrentWave < currentnumber)
                {
                    // With 1 already spawned the chance is 0.5; with 0 spawned the difference of
                    // 1.5 exceeds 1, so the roll always succeeds.
                    return Random.Range(0f, 1f) <= currentnumber - goldenGraveSpawnedInCurrentWave;
                }

                return false;
            }
            else
                return goldenGraveSpawned < number && Random.Range(0f, 1f) <= probability;
        }
    }
}
