/*
 * Shows one zombie entry in a list, holding its index and rendered image. It reports taps back to
 * the caller with that index. Initialize must run before GetWidth or ShowInfoButtonTapped, since
 * both rely on values stored there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORRETEC.Game;

namespace LORRETEC.Ui.View.Game
{
    public class ZombieInfoView : MonoBehaviour
    {
        public int index;
        public Image zombieForegroundLight;
        public RawImage zombieImage;
        public Button zombieInfoButton;

        private Action<int> openZombieInfoAction;

        private float width;

        public void Initialize(int index, LORRETEC.Game.CampaignLevelInfo.ZombieInfoViewModel model, Action<int> openZombieInfoAction, Action<int>closeZombieInfoAction)
        {
            this.index = index;

            zombieImage.texture = model.renderTexture;

            this.openZombieInfoAction = openZombieInfoAction;
            
            // Width is read once here from the RectTransform's sizeDelta, so later resizes are not
            // reflected by GetWidth.
            width = GetComponent<RectTransform>().sizeDelta.x;
        }

        public float GetWidth()
        {
            return width;
        }

        public void ShowInfoButtonTapped()
        {
            // Passes the index stored at Initialize so the caller knows which zombie entry was
            // tapped.
            openZombieInfoAction(index);
        }
    }
}
