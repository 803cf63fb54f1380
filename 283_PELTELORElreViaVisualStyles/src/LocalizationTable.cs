/*
 * Maps language names to LocalizationLanguage objects and answers text lookups, either for a named
 * language or for the current culture. For the current culture, the specific culture name is tried
 * before the neutral one. MergeWithBase brings in languages and base texts from a base table.
 * RemoveBaseOnlyContent removes them again, together with any languages that end up empty.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
    public class LocalizationTable
    {
        /// <summary>
        /// Used when no language matches the culture. Every lookup returns the key unchanged with
        /// bLocalized false, and the table has no keys.
        /// </summary>
        class EmptyLocalizationTable : ILocalizationTableMergeable
        {
            public string GetLocalizedText(string stKey, out bool bLocalized)
            {
                if (stKey == null) throw new ArgumentNullException("stKey");

                bLocalized = false;

                return stKey;
            }

            public string GetLocalizedText(string stKey)
            {
                bool bUsed;
                return GetLocalizedText(stKey, out bUsed);
            }

            public ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts)
            {
                if (optExtensionTexts == null)
                {
                    return new EmptyLocalizationTable();
                }
                else
                {
                    // Merging extension texts into an empty table gives just a clone of the
                    // extension table.
                    return optExtensionTexts.MergedClone(null);
                }
            }

            public IEnumerable<string> TextKeys
            {
                get { yield break; }
            }
        }


        internal LocalizationLanguage AddLanguage(string stLang)
        {
            if (stLang == null) throw new ArgumentNullException("stLang");

            // Each language name may be added once. The new, still empty language is returned for
            // the caller to fill.
            if (_dictLang2LocalizationTable.ContainsKey(stLang))
            {
                throw new VisualStylesRepositoryException(string.Format(Strings.DuplicateLanguage, stLang));
            }

            var newLanguage = new LocalizationLanguage(stLang);
            _dictLang2LocalizationTable.Add(stLang, newLanguage);
            return newLanguage;
        }


        internal string GetLocalizedText(string stLang, string stKey)
        {
            if (stLang == null) throw new ArgumentNullException("stLang");
            if (stKey == null) throw new ArgumentNullException("stKey");

            LocalizationLanguage language;
            // Returns null when the language is missing and also when the key is missing.
            // Otherwise it returns the entry's own text, or its base text when the own text is
            // null.
            if (_dictLang2LocalizationTable.TryGetValue(stLang, out language) == false)
            {
                return null;
            }
            else
            {
                LocalizationTextEntry entry = language.GetTextEntry(stKey);
                if (entry == null)
                {
                    return null;
                }
                return entry.EffectiveText;
            }
        }


        internal string GetLocalizedTextForCurrentCulture(string stKey)
        {
            if (stKey == null) throw new ArgumentNullException("stKey");

            // Same lookup as GetLocalizedText, but the language is chosen by the current culture.
            LocalizationLanguage language = GetLanguageForCurrentCulture();
            if (language == null)
            {
                return null;
            }
            else
            {
                LocalizationTextEntry entry = language.GetTextEntry(stKey);
                if (entry == null)
                {
                    return null;
                }
                return entry.EffectiveText;
            }
        }

        public IEnumerable<LocalizationLanguage> GetAllLanguages()
        {
            SortedList<string, LocalizationLanguage> sorted = new SortedList<string, LocalizationLanguage>(_dictLang2LocalizationTable);
            // Ordered by language name through the SortedList's default string comparer.
            return sorted.Values;
        }

        private LocalizationLanguage GetLanguageForCurrentCulture()
        {
            LocalizationLanguage language;
            // language stays null when neither name is present. Both names are read through
            // LocalizationLanguages, which caches them per culture.
            if (_dictLang2LocalizationTable.TryGetValue(LocalizationLanguages.SpecificLanguage, out language) == false)
            {
                // specific language not found --> try neutral language
                _dictLang2LocalizationTable.TryGetValue(LocalizationLanguages.NeutralLanguage, out language);
            }
            return language;
        }


        internal ILocalizationTableMergeable GetLocalizationTableForCurrentCulture()
        {
            LocalizationLanguage language = GetLanguageForCurrentCulture();
            // Never returns null: without a matching language, the empty table returns every key
            // as its own text.
            if (language != null) return language.GetLocalizationTable();

            return new EmptyLocalizationTable();
        }


        internal void RemoveLanguage(string name)
        {
            // An unknown name is ignored.
            _dictLang2LocalizationTable.Remove(name);
        }


        internal void MergeWithBase(LocalizationTable baseLocalization)
        {
            List<LocalizationLanguage> mergeRequiredList = new List<LocalizationLanguage>();
            // Base languages missing here are created at once and filled with base-only entries.
            // Languages present in both tables are collected and merged in a second loop. The
            // TryGetValue in that loop always finds its language, since each listed language was
            // present and nothing between the loops removes one.
            foreach (LocalizationLanguage baseEntry in baseLocalization.GetAllLanguages())
            {
                if (!_dictLang2LocalizationTable.ContainsKey(baseEntry.Language))
                {
                    LocalizationLanguage newLanguage = new LocalizationLanguage(baseEntry.Language);
                    newLanguage.MergeWithBase(baseEntry);
                    _dictLang2LocalizationTable.Add(baseEntry.Language, newLanguage);
                }
                else
                {
                    mergeRequiredList.Add(baseEntry);
                }
            }

            foreach (LocalizationLanguage baseEntry in mergeRequiredList)
            {
                LocalizationLanguage language;
                _dictLang2LocalizationTable.TryGetValue(baseEntry.Language, out language);
                language.MergeWithBase(baseEntry);
            }
        }


        internal void RemoveBaseOnlyContent()
        {
            List<string> keysToRemove = new List<string>();

            // Each language is stripped first and then checked, so a language that held only base
            // texts disappears entirely. Its name is collected because the dictionary cannot
            // change while its Values are enumerated.
            foreach (var localizationLanguage in _dictLang2LocalizationTable.Values)
            {
                localizationLanguage.RemoveBaseOnlyContent();
                if (localizationLanguage.Empty)
                {
                    keysToRemove.Add(localizationLanguage.Language);
                }
            }

            foreach (string stKeyToRemove in keysToRemove)
            {
                _dictLang2LocalizationTable.Remove(stKeyToRemove);
            }
        }

        private Dictionary<string, LocalizationLanguage> _dictLang2LocalizationTable = new Dictionary<string, LocalizationLanguage>();
    }
}
