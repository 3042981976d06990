/*
 * Fills the tower stats panel from a tower descriptor, and hides the panel when no descriptor is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

using LORRETEC.ScriptableObjects;

namespace LORRETEC.Ui.View.Game
{
    public class TowerInfoView : MonoBehaviour
    {
        public const int MAX_DISPLAYED_FIRE_FREQUENCY = 5;

        public Text towerTitleText;
        public Text damagePerSecondLabelText;
        public Text damagePerSecondNumberText;
        public Text damageLabelText;
        public Text damageNumberText;
        public Text rangeLabelText;
        public Text rangeNumberText;
        public Text fireSpeedLabelText;
        public Text fireSpeedNumberText;
        public Image infinityIcon;

        public void UpdateView(TowerDescriptor towerDescriptor)
        {
            if (towerDescriptor == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            towerTitleText.text = towerDescriptor.GetLocalizedTitle();

            damagePerSecondLabelText.text = I2.Loc.ScriptLocalization.DMG_SEC;
            // Damage per second is damage per shot times attack frequency, rounded. For example,
            // 12.5 damage at 2 shots per second shows 25.
            damagePerSecondNumberText.text = (Mathf.RoundToInt(towerDescriptor.damagePerShot * towerDescriptor.attackFrequency)).ToString();

            damageLabelText.text = I2.Loc.ScriptLocalization.DMG;
            damageNumberText.text = (Mathf.RoundToInt(towerDescriptor.damagePerShot)).ToString();

            rangeLabelText.text = I2.Loc.ScriptLocalization.RANGE;
            rangeNumberText.text = (towerDescriptor.attackRange).ToString();

            fireSpeedLabelText.text = I2.Loc.ScriptLocalization.FIRE_SPEED;
            // Frequencies up to 5 are shown with two decimals, for example 1.5 becomes "1.50".
            // Anything above 5 hides the number and shows the infinity icon.
            if (towerDescriptor.attackFrequency <= MAX_DISPLAYED_FIRE_FREQUENCY)
            {
                fireSpeedNumberText.gameObject.SetActive(true);
                infinityIcon.gameObject.SetActive(false);
                fireSpeedNumberText.text = (towerDescriptor.attackFrequency).ToString("0.00");
            }
            else
            {
                fireSpeedNumberText.gameObject.SetActive(false);
                infinityIcon.gameObject.SetActive(true);
            }
        }
    }
}
