/*
 * Fills the title and description texts and activates the panel, keeping an index and callback so
 * the close button reports that index back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game
{
    public class ZombieInfoBoxView : MonoBehaviour
    {
        public Text zombieTitleText;
        public Text zombieDescriptionText;

        private int index;
        private Action<int> closeZombieInfoAction;

        public void Show(int index, string title, string description, Action<int> closeZombieInfoAction)
        {
            this.index = index;
            this.closeZombieInfoAction = closeZombieInfoAction;

            zombieTitleText.text = title;
            zombieDescriptionText.text = description;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void CloseButtonTapped()
        {
            // Reports the index from the most recent Show; the callback is only assigned there, so
            // Show must run first.
            closeZombieInfoAction.Invoke(index);
        }
    }
}
