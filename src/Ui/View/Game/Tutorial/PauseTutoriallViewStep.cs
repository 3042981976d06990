/*
 * Sets every localized caption of the pause tutorial overlay, which labels health, coin bank,
 * shop, wave start, pause, speed, grid toggle and view reset controls. It then defers to the base
 * step so any sorting-order override is applied after the texts are set.
 */
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Game.Tutorial
{
    public class PauseTutoriallViewStep : TutorialViewStepBase
    {
        public Text yourHealthText;
        public Text levelCoinBankText;
        public Text defenseShopText;
        public Text noteTitleText;
        public Text noteBodyText;
        public Text startZombieWaveText;
        public Text pauseText;
        public Text speedText;
        public Text turnGridOnOffText;
        public Text resetViewText;
        public Text skipButtonText;
        
        public override void UpdateView(int overrideSortingOrder = -1)
        {
            yourHealthText.text = I2.Loc.ScriptLocalization.YOUR_HEALTH;
            levelCoinBankText.text = I2.Loc.ScriptLocalization.LEVEL_COIN_BANK;
            defenseShopText.text = I2.Loc.ScriptLocalization.DEFENSE_SHOP;
            // The note title gets a colon appended after the localized word rather than from the
            // localized string itself.
            noteTitleText.text = I2.Loc.ScriptLocalization.NOTE + ":";
            noteBodyText.text = I2.Loc.ScriptLocalization.USE_YOUR_DEFENSES_TO_STOP_THE_ZOMBIES_FROM_REACHIN;
            startZombieWaveText.text = I2.Loc.ScriptLocalization.START_ZOMBIE_WAVE;
            pauseText.text = I2.Loc.ScriptLocalization.PAUSE;
            speedText.text = I2.Loc.ScriptLocalization.CONTROLS_ROUND_SPEED;
            // The skip button on this step is labelled with the localized "back" text, not "skip".
            skipButtonText.text = I2.Loc.ScriptLocalization.BACK;
            turnGridOnOffText.text = I2.Loc.ScriptLocalization.TURN_GRIDS_ON_OFF;
            resetViewText.text = I2.Loc.ScriptLocalization.RESET_VIEW;
            
            base.UpdateView(overrideSortingOrder);
        }
    }
}
