/*
 * Plays a UI sound whenever the attached Button is clicked. PlaySound is registered on the
 * button's onClick while the component is enabled and removed again when it is disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickSoundEffect : MonoBehaviour
    {
        public AudioClip soundEffect;

        private Button button;
        /// <summary>
        /// Built once in Awake, which runs before OnEnable. OnEnable and OnDisable both reuse it,
        /// so the listener that is removed is the same one that was added.
        /// </summary>
        private UnityAction action;

        private SoundManager SoundManager
        {
            get { return GameManager.Instance.SoundManager; }
        }

        private void Awake()
        {
            button = GetComponent<Button>();
            action += PlaySound;
        }

        private void OnEnable()
        {
            button.onClick.AddListener(action);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(action);
        }

        private void PlaySound()
        {
            SoundManager.PlayUISound(soundEffect, true);
        }

    }

}
