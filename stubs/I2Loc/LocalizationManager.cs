// Stand-in for I2 Localization's LocalizationManager (no engine here): terms from a tab-separated text, the current language, translations.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        static bool loaded;
        static string current;

        public static List<LanguageSourceData> Sources { get { EnsureLoaded(); return sources; } }

        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                if (string.IsNullOrEmpty(current) && sources[0].mLanguages.Count > 0) return sources[0].mLanguages[0].Name;
                return current ?? "";
            }
            set
            {
                EnsureLoaded();
                value = sources[0].SupportedName(value);
                if (current == value) return;
                current = value;
                LocalizeAll(true);
            }
        }

        public static void LoadTerms(string tsv)
        {
            loaded = true;
            if (sources.Count == 0) sources.Add(new LanguageSourceData());
            sources[0].Import_CSV(string.Empty, tsv, eSpreadsheetUpdateMode.Replace, '\t');
        }

        static void EnsureLoaded()
        {
            if (loaded) return;
            loaded = true;
            sources.Add(new LanguageSourceData());
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            if (asset != null) sources[0].Import_CSV(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, '\t');
        }

        /// <summary>
        /// FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters and
        /// localParametersRoot are ignored, so no right-to-left fixing or parameter filling
        /// happens, unlike I2 Localization.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            EnsureLoaded();
            if (string.IsNullOrEmpty(Term)) return Term;
            string language = overrideLanguage ?? CurrentLanguage;
            foreach (LanguageSourceData source in sources)
                if (source.TryTranslate(Term, language, out string text)) return text;
            return Term;
        }

        public static void LocalizeAll(bool Force = false)
        {
            EnsureLoaded();
            foreach (Localize localize in Localize.Live.ToArray())
                if (localize) localize.OnLocalize(Force);
        }
    }

    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, System.Text.Encoding encoding)
        {
            return System.IO.File.ReadAllText(Path, encoding);
        }
    }
}
