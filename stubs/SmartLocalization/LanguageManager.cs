// Stand-in for SmartLocalization's LanguageManager: the texts come from the language file
// Resources/Localization/Language.resx (read as a TextAsset); a missing key gives null.
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>
        /// Made on first use on its own object, kept across scenes.
        /// </summary>
        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<LanguageManager>();
                    var file = Resources.Load("Localization/Language") as TextAsset;
                    if (file != null)
                    {
                        foreach (XElement data in XDocument.Parse(file.text).Root.Elements("data"))
                        {
                            _instance._texts[(string)data.Attribute("name")] = (string)data.Element("value");
                        }
                    }
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public string GetTextValue(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
