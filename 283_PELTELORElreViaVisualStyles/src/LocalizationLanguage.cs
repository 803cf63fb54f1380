/*
 * Keeps one language's texts in a dictionary from text key to LocalizationTextEntry, where each
 * entry holds the language's own text and an optional base text. Keys are unique and are added,
 * renamed, replaced or removed one at a time. MergeWithBase fills in base texts from a base
 * language, adding entries that carry only a base text, and RemoveBaseOnlyContent drops those
 * entries again. The nested StyleLocalizationTable serves lookups that fall back to the key
 * itself.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles
{
    public class LocalizationLanguage
    {
        /// <summary>
        /// Reads the language's dictionary directly, not a copy. Entries added to or removed from
        /// the language afterwards therefore show up in its lookups and in TextKeys.
        /// </summary>
        class StyleLocalizationTable : ILocalizationTableMergeable
        {
            LocalizationLanguage _lang;
            public StyleLocalizationTable(LocalizationLanguage language)
            {
                _lang = language;
            }


            public string GetLocalizedText(string stKey, out bool bLocalized)
            {
                if (stKey == null) throw new ArgumentNullException("stKey");

                LocalizationTextEntry entry;
                // bLocalized only tells whether the key exists. An entry whose own text and base
                // text are both null still counts as localized and yields null.
                bLocalized = _lang._dictKey2Localization.TryGetValue(stKey, out entry);
                if (!bLocalized)
                {
                    return stKey;
                }
                else
                {
                    return entry.EffectiveText;
                }
            }


            public string GetLocalizedText(string stKey)
            {
                bool bLocalized;
                return GetLocalizedText(stKey, out bLocalized);
            }


            public IEnumerable<string> TextKeys
            {
                get
                {
                    return _lang._dictKey2Localization.Keys;
                }
            }


            /// <summary>
            /// Works on a deep clone of the language, so the original stays untouched. Own entries
            /// win: an extension key is added only when it is missing, and its localized text
            /// becomes the new entry's own text with no base. Example: own key A plus extension
            /// keys A and B give a clone with the own A and with B from the extension.
            /// </summary>
            public ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts)
            {
                StyleLocalizationTable clonedTable = new StyleLocalizationTable(_lang.Clone());
                if (optExtensionTexts == null)
                {
                    return clonedTable;
                }

                foreach (string key in optExtensionTexts.TextKeys)
                {
                    if (!clonedTable._lang._dictKey2Localization.ContainsKey(key))
                    {
                        clonedTable._lang._dictKey2Localization.Add(key, new LocalizationTextEntry(optExtensionTexts.GetLocalizedText(key)));
                    }
                }

                return clonedTable;
            }
        }


        internal LocalizationLanguage(string stLanguage)
        {
            if (stLanguage == null) throw new ArgumentNullException("stLanguage");
            _stLanguage = stLanguage;
        }


        public string Language { get { return _stLanguage; } }


        internal IEnumerable<KeyValuePair<string, LocalizationTextEntry>> GetAllTextEntries()
        {
            // The SortedList copies the pairs and orders them by key with the default string
            // comparer. Callers get a sorted snapshot that later changes to the language do not
            // affect.
            SortedList<string, LocalizationTextEntry> sorted = new SortedList<string, LocalizationTextEntry>(_dictKey2Localization);
            return sorted;
        }

        internal ILocalizationTableMergeable GetLocalizationTable()
        {
            return new StyleLocalizationTable(this);
        }


        internal void AddText(string stIdent, string stLocalization)
        {
            if (stLocalization == null) throw new ArgumentNullException("stLocalization");
            AddTextEntry(stIdent, new LocalizationTextEntry(stLocalization));
        }


        internal void AddTextEntry(string ident, LocalizationTextEntry entry)
        {
            if (ident == null) throw new ArgumentNullException("stIdent");
            if (ident == string.Empty) throw new ArgumentException(Strings.EmptyLanguageKeyNotAllowed);
            if (entry == null) throw new ArgumentNullException("stLocalization");

            if (_dictKey2Localization.ContainsKey(ident))
            {
                throw new VisualStylesRepositoryException(string.Format(Strings.DuplicateTexts, ident));
            }

            _dictKey2Localization.Add(ident, entry);
        }


        internal LocalizationTextEntry GetTextEntry(string key)
        {
            if (key == null) throw new ArgumentNullException("stKey");
            LocalizationTextEntry entry;
            // Returns null when the key is absent.
            _dictKey2Localization.TryGetValue(key, out entry);
            return entry;
        }


        internal void RenameKey(string newKey, string oldKey)
        {
            if (newKey == null) throw new ArgumentNullException("newKey");
            if (newKey == string.Empty) throw new ArgumentException(Strings.EmptyLanguageKeyNotAllowed);

            // The conflict check runs before oldKey is looked at, so renaming a key to itself
            // throws as already used. When oldKey is absent, nothing changes.
            if (_dictKey2Localization.ContainsKey(newKey))
            {
                throw new InvalidOperationException("Renaming not possible because the new key is already used: " + newKey);
            }

            if (oldKey == null) throw new ArgumentNullException("oldKey");

            LocalizationTextEntry entry;
            if (_dictKey2Localization.TryGetValue(oldKey, out entry))
            {
                _dictKey2Localization.Remove(oldKey);
                _dictKey2Localization.Add(newKey, entry);
            }
        }


        internal void RemoveByKey(string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            _dictKey2Localization.Remove(key);
        }


        internal void ReplaceEntry(string key, LocalizationTextEntry localizationTextEntry)
        {
            if (key == null) throw new ArgumentNullException("key");
            // Only existing keys can be replaced; new keys go through AddTextEntry.
            if (!_dictKey2Localization.ContainsKey(key))
            {
                throw new InvalidOperationException("Replacing not possible because the new key does not exist: " + key);
            }

            _dictKey2Localization[key] = localizationTextEntry;
        }


        private LocalizationLanguage Clone()
        {
            LocalizationLanguage cloned = new LocalizationLanguage(_stLanguage);
            cloned._dictKey2Localization = new Dictionary<string, LocalizationTextEntry>(_dictKey2Localization.Count);
            foreach (var kvp in _dictKey2Localization)
            {
                // Every entry is rebuilt from its Text and BaseText, so the clone shares no entry
                // objects with this language.
                cloned._dictKey2Localization.Add(kvp.Key, new LocalizationTextEntry(kvp.Value.Text, kvp.Value.BaseText));
            }
            return cloned;
        }


        internal void MergeWithBase(LocalizationLanguage baseLanguage)
        {
            foreach (KeyValuePair<string, LocalizationTextEntry> kvpBase in baseLanguage._dictKey2Localization)
            {
                // Base entries with a null own text are skipped, so texts that the base itself
                // only inherited are not passed on.
                if (kvpBase.Value.Text != null)
                {
                    LocalizationTextEntry own;
                    if (_dictKey2Localization.TryGetValue(kvpBase.Key, out own))
                    {
                        // An existing own entry keeps its text and gains the base text only when
                        // its base is null or empty. Example: own OK = Fine with no base, plus
                        // base OK = Okay, becomes Fine with base Okay. A missing own entry is
                        // added with a null text and base Okay, so its EffectiveText is Okay.
                        if (own.BaseEmpty)
                        {
                            _dictKey2Localization[kvpBase.Key] = new LocalizationTextEntry(own.Text, kvpBase.Value.Text);
                        }
                    }
                    else
                    {
                        _dictKey2Localization.Add(kvpBase.Key, new LocalizationTextEntry(text: null, optBaseText: kvpBase.Value.Text));
                    }
                }
            }
        }


        internal void RemoveBaseOnlyContent()
        {
            List<string> removeList = new List<string>();

            foreach (KeyValuePair<string, LocalizationTextEntry> kvp in _dictKey2Localization)
            {
                // Only a null own text marks base-only content; an entry whose own text is an
                // empty string is kept. Keys are collected first because the dictionary cannot
                // change while it is being enumerated.
                if (kvp.Value.Text == null)
                {
                    removeList.Add(kvp.Key);
                }
            }

            foreach (string s in removeList)
            {
                _dictKey2Localization.Remove(s);
            }
        }


        internal bool Empty { get { return 0 == _dictKey2Localization.Count; } }


        private string _stLanguage;

        private Dictionary<string, LocalizationTextEntry> _dictKey2Localization = new Dictionary<string, LocalizationTextEntry>();
    }
}
