/*
 * Marks one language choice in a language menu as selected, keeping the mark in step with I2
 * Localization's current language. Awake caches the required SetLanguage and Button components and
 * builds a click action. OnEnable and OnDisable pair the subscriptions to the localize event and
 * the button click. A click raises changeLanguageEvent with this button's language.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LORRETEC.Ui.View.Menu
{
    [RequireComponent(typeof(SetLanguage), typeof(Button))]
    public class LanguageButton : MonoBehaviour
    {
        public Image selectedImage;
        public LORRETEC.Events.LorretecStringEvent changeLanguageEvent;

        private Button button;
        private SetLanguage setLanguage;
        /// <summary>
        /// One delegate instance is kept so RemoveListener in OnDisable removes exactly the
        /// listener added in OnEnable.
        /// </summary>
        private UnityAction action;

        private bool selected;
        public bool Selected => selected;

        public void Awake()
        {
            setLanguage = GetComponent<SetLanguage>();
            button = GetComponent<Button>();
            action += SetLanguage;
        }

        private void OnEnable()
        {
            // Subscribing here and refreshing at once keeps the mark right even if the language
            // changed while this button was disabled.
            LocalizationManager.OnLocalizeEvent += UpdateView;
            button.onClick.AddListener(action);
            UpdateView();
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= UpdateView;
            button.onClick.RemoveListener(action);
        }

        private void SetLanguage()
        {
            changeLanguageEvent.Invoke(setLanguage._Language);
        }

        private void UpdateView()
        {
            // Selected is true only when the manager's current language equals this button's
            // language; other code reads it through Selected.
            selected = LocalizationManager.CurrentLanguage == setLanguage._Language;
            selectedImage.gameObject.SetActive(selected);
        }
    }
}
