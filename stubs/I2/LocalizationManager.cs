// Stand-in for I2 Localization's LocalizationManager: looks terms up per language in the terms file
// Resources/I2Languages.json, shaped { "Language": { "term": "text", ... } }.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, Dictionary<string, string>> terms;

        static LocalizationManager()
        {
            EngineHost.OnReset += () => { terms = null; CurrentLanguage = "English"; };
        }

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>
        /// FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters and
        /// localParametersRoot are ignored here, whereas I2 uses them to reshape right-to-left text
        /// and fill in parameters.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            if (terms == null)
            {
                var asset = Resources.Load<TextAsset>("I2Languages");
                terms = asset == null ? new Dictionary<string, Dictionary<string, string>>()
                    : JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
            }
            Dictionary<string, string> language;
            string text;
            if (Term == null || !terms.TryGetValue(overrideLanguage ?? CurrentLanguage, out language)) return null;
            return language.TryGetValue(Term, out text) ? text : null;
        }
    }
}
