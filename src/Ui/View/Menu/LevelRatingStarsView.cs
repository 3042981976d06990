/*
 * Shows a star rating by keeping every empty star visible and turning on filled stars for the
 * first indices below the given count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Menu
{
    public class LevelRatingStarsView : MonoBehaviour
    {
        public Image[] emptyStars;
        public Image[] filledStars;

        public void Show(int stars)
        {
            // The loop runs over emptyStars, so filledStars needs at least as many entries; for 2
            // stars out of 3, indices 0 and 1 are filled.
            for(int i=0; i<emptyStars.Length; i++)
            {
                emptyStars[i].gameObject.SetActive(true);
                filledStars[i].gameObject.SetActive(stars > i);
            }
        }
    }
}
