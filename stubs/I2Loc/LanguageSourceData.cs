// Stand-in for I2 Localization's LanguageSourceData (no engine here): languages and terms imported from a separated text.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { Replace }

    public class LanguageData
    {
        public string Name;
    }

    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

        // First line: Key, then optional Type and Desc columns, then one column per language; then one term a line.
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            mLanguages.Clear();
            terms.Clear();
            string[] lines = (CSVstring ?? "").Split('\n');
            string[] header = lines[0].TrimEnd('\r').Split(Separator);
            int first = 1;
            while (first < header.Length && first <= 2 && (header[first].Trim().Equals("Type", StringComparison.OrdinalIgnoreCase)
                || header[first].Trim().Equals("Desc", StringComparison.OrdinalIgnoreCase)))
                first++;
            for (int i = first; i < header.Length; i++) mLanguages.Add(new LanguageData { Name = header[i].Trim() });
            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].TrimEnd('\r').Split(Separator);
                if (cells[0].Length == 0) continue;
                string[] values = new string[mLanguages.Count];
                for (int i = 0; i < values.Length; i++) values[i] = first + i < cells.Length ? cells[first + i] : "";
                terms[cells[0]] = values;
            }
            return string.Empty;
        }

        internal bool TryTranslate(string term, string language, out string text)
        {
            text = null;
            if (!terms.TryGetValue(term, out string[] values) || values.Length == 0) return false;
            int index = LanguageIndex(language);
            if (index >= 0) text = values[index];
            if (string.IsNullOrEmpty(text)) text = values[0];
            return !string.IsNullOrEmpty(text);
        }

        // The source's own name for a language ("English" -> "English (United States)"), or the name as given.
        internal string SupportedName(string language)
        {
            int index = LanguageIndex(language);
            return index >= 0 ? mLanguages[index].Name : language;
        }

        int LanguageIndex(string language)
        {
            if (string.IsNullOrEmpty(language)) return -1;
            int index = mLanguages.FindIndex(l => l.Name == language);
            return index >= 0 ? index : mLanguages.FindIndex(l => BaseName(l.Name) == BaseName(language));
        }

        // "English (United States)" and "English [en]" both count as "English".
        static string BaseName(string name)
        {
            int cut = name.IndexOfAny(new[] { '(', '[' });
            return (cut >= 0 ? name.Substring(0, cut) : name).Trim();
        }
    }
}
