/*
 * Lights a number of star objects equal to the level, in order.
 */
using UnityEngine;

namespace LORRETEC.Ui.View.Game
{
    public class LevelStartView : MonoBehaviour
    {
        public GameObject[] stars;

        public void ShowLevel(int level)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Star i shows when level exceeds i. With three stars, level 2 shows stars 0 and
                // 1, and level 0 or below shows none.
                stars[i].SetActive(level > i);
            }
        }
    }
}
