/*
 * Writes a level duration as a localized label with minutes and seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;


namespace LORRETEC.Ui.View.Game
{
    public class GameOverTimeView : MonoBehaviour
    {
        public Text timeLabelText;
        public Text minutesNumberText;
        public Text minutesLabelText;
        public Text secondsNumberText;
        public Text secondsLabelText;

        public void UpdateView(TimeSpan levelTime)
        {
            timeLabelText.text = string.Format("{0} :", ScriptLocalization.Time);

            // Minutes are the whole total minutes, so hours fold into them. For 1h 5m 7s,
            // TotalMinutes is about 65.12, which shows "65" with seconds "7", unpadded.
            minutesNumberText.text = ((int)levelTime.TotalMinutes).ToString();
            minutesLabelText.text = ScriptLocalization.min;

            secondsNumberText.text = levelTime.Seconds.ToString();
            secondsLabelText.text = ScriptLocalization.sec;
        }
    }
}
