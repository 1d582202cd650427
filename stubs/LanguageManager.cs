// Stand-in for the SmartLocalization plug-in: texts from Resources/Localization/Language.<code>.resx
// in the device language (the process's UI culture) where its file ships, English otherwise.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;
        private readonly string culture;
        private readonly Dictionary<string, string> texts;

        private LanguageManager(CultureInfo device)
        {
            culture = device.Name;
            foreach (var code in new[] { device.Name, device.TwoLetterISOLanguageName, "en" })
            {
                var file = Resources.Load<TextAsset>("Localization/Language." + code + ".resx");
                if (file != null)
                {
                    LoadedLanguage = code;
                    texts = XDocument.Parse(file.text).Root.Elements("data")
                        .ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));
                    return;
                }
            }
            texts = new Dictionary<string, string>();
        }

        /// <summary>Follows the device language: a change of it loads that language's file.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null || instance.culture != CultureInfo.CurrentUICulture.Name)
                    instance = new LanguageManager(CultureInfo.CurrentUICulture);
                return instance;
            }
        }

        /// <summary>The code of the language whose file was loaded.</summary>
        public string LoadedLanguage { get; private set; }

        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
