using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Start needs a Text on this object; RequireComponent adds one when this component is
    /// attached.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private Text textObject;
        public string localizedKey = "INSERT_KEY_HERE";

        void Start()
        {
            textObject = GetComponent<Text>();

            //Automatically change value of the text component on language change
            var languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage += OnChangeLanguage;

            //Invoke language change once for initialization
            OnChangeLanguage(languageManager);
        }

        /// <summary>
        /// Unregister OnLanguageChange event
        /// </summary>
        void OnDestroy()
        {
            // Unsubscribes only when a manager instance exists.
            if (LanguageManager.HasInstance)
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            // localizedKey is read on every call, so a changed key shows at the next language
            // change.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
