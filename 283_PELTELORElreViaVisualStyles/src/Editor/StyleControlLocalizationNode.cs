/*
 * One row of the strings table: a key plus one LocalizationTextEntry per language, with slot i
 * shown in column i + 1. As a leaf ITreeTableNode it has no children and no parent. GetValue
 * returns the key or a language's EffectiveText. SetValue does not change the row. It only raises
 * model events: a key insert for the placeholder row, a key change, or a text change. The actions
 * update the row afterwards through Key and SetTextEntry. InsertLanguage and RemoveLanguage keep
 * the slot array in step with the model's language columns.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor {
    #region using

    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Controls.Controls;

    using Res = PELTELOR.ElreVia.VisualStyles.Resources.Strings;
    #endregion

    internal class StyleControlLocalizationNode : ITreeTableNode {
        private StyleControlLocalizationModel _model;
        LocalizationTextEntry[] _languageTexts;


        string _key;
        const int NAME_INDEX = 0;

        /// <summary>
        /// Every slot starts as an empty entry.
        /// </summary>
        internal StyleControlLocalizationNode(StyleControlLocalizationModel model, string key, int languageCount)
            : this(model, key) {

            _languageTexts = new LocalizationTextEntry[languageCount];
            _languageTexts = LocalizationTextEntry.CreateArrayOfEmptyEntries(languageCount);
        }

        internal StyleControlLocalizationNode(StyleControlLocalizationModel model, string key, LocalizationTextEntry[] languageTexts)
            :this(model, key) {

            _languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
        }

        private StyleControlLocalizationNode(StyleControlLocalizationModel model, string key) {
            _model = model;

            _key = key;

        }

        /// <summary>
        /// Rejects null and empty keys. An empty key can only be given through a constructor, so a
        /// real row can never turn into the placeholder.
        /// </summary>
        internal string Key {
            get { return _key; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("Key");
                }
                if (value == string.Empty) {
                    throw new ArgumentException(Res.EmptyLanguageKeyNotAllowed);
                }
                _key = value;
            }
        }

        /// <summary>
        /// newLangIndex may range from 0 to the current length. Example: [a, b] with index 1
        /// becomes [a, empty, b].
        /// </summary>
        internal void InsertLanguage(int newLangIndex) {

            LocalizationTextEntry[] texts = this._languageTexts;

            _languageTexts = new LocalizationTextEntry[texts.Length + 1];

            // copy up to the inserted index
            for (int i = 0; i < newLangIndex; i++) {
                _languageTexts[i] = texts[i];
            }

            // insert empty text
            _languageTexts[newLangIndex] = LocalizationTextEntry.CreateEmpty();

            // copy rest
            for (int i = newLangIndex + 1; i < _languageTexts.Length; i++) {
                _languageTexts[i] = texts[i - 1];
            }
        }

        /// <summary>
        /// Example: [a, b, c] with index 1 becomes [a, c].
        /// </summary>
        internal void RemoveLanguage(int index) {
            LocalizationTextEntry[] texts = this._languageTexts;
            this._languageTexts = new LocalizationTextEntry[texts.Length - 1];

            // copy up to the deleted index
            for (int i = 0; i < index; i++) {
                _languageTexts[i] = texts[i];
            }

            // copy rest
            for (int i = index; i < _languageTexts.Length; i++) {
                _languageTexts[i] = texts[i + 1];
            }

        }

        internal void SetTextEntry(int languageIndex, LocalizationTextEntry textEntry) {
            _languageTexts[languageIndex] = textEntry;
        }

        /// <summary>
        /// For the key column, the result is true only if every language slot is base-only, and it
        /// is also true when there are no languages. Any other column checks slot column - 1.
        /// </summary>
        internal bool IsBaseOnly(int column) {
            if (column == NAME_INDEX) {
                // all languages text must be base only
                for (int i = 0; i < _languageTexts.Length; i++) {
                    if (!IsBaseOnlyText(i)) {
                        return false;
                    }
                }
                return true;
            }
            else {
                return IsBaseOnlyText(column - 1);
            }
        }

         internal IEnumerable<LocalizationTextEntry> LocalizationTexts {
            get { return _languageTexts; }
        } 

        /// <summary>
        /// A slot counts as base-only when it is Empty but not CompletelyEmpty.
        /// </summary>
        private bool IsBaseOnlyText(int index) {
            // base texts should never be written in style control
            // this is currently not checked
            return _languageTexts[index].Empty && !_languageTexts[index].CompletelyEmpty;
        }
        #region ITreeTableData Members

        public int ChildCount {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex) {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node) {
            return -1;
        }

        /// <summary>
        /// Valid columns run from 0 to the number of languages. Example: with two languages, column
        /// 2 returns slot 1.
        /// </summary>
        public object GetValue(int nColumnIndex) {

            if (nColumnIndex < 0 || nColumnIndex > _languageTexts.Length) {
                throw new InvalidOperationException(
                    string.Format("Access to column {0} not allowed", nColumnIndex));
            }

            if (nColumnIndex == NAME_INDEX) {
                return _key;
            }

            // 0 corresponds to key, but language indices start at 0
            return _languageTexts[nColumnIndex - 1].EffectiveText;
        }

        public bool HasChildren {
            get { return false; }
        }

        /// <summary>
        /// Only the upper bound is checked. Every column is editable unless the model is read-only.
        /// </summary>
        public bool IsEditable(int nColumnIndex) {

            if (nColumnIndex > _languageTexts.Length) {
                throw new InvalidOperationException(
                    string.Format("Access to column {0} not allowed", nColumnIndex));
            }

            return !_model.ReadOnly;
        }

        public ITreeTableNode Parent {
            get { return null; }
        }

        /// <summary>
        /// Accepts only non-null strings for an existing column. A key equal to the current one
        /// raises nothing.
        /// </summary>
        public void SetValue(int nColumnIndex, object value) {

            if (nColumnIndex < 0 || nColumnIndex > _languageTexts.Length) {
                throw new InvalidOperationException(
                    string.Format("Access to column {0} not allowed", nColumnIndex));
            }

            if (value == null) {
                throw new ArgumentNullException("value");
            }

            if (!(value is string)) {
                throw new InvalidOperationException("Tried to assign a value of an unexpected type: " + value.GetType());
            }

            if (nColumnIndex == NAME_INDEX) {
                string newKey = (string)value;

                if (newKey != _key) {
                    if (_key == string.Empty) {
                        // A key typed into the placeholder row is reported as an insert carrying
                        // that row's current texts.
                        _model.RaiseKeyInserted(newKey, _languageTexts);
                    }
                    else {
                        // this will fail if value is empty or not unique
                        _model.RaiseKeyChanged(this, newKey);
                    }
                }
            }
            else {
                // Column 1 maps to language 0, and so on.
                _model.RaiseLanguageTextChanged(this, nColumnIndex - 1, (string)value);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2) {
            throw new InvalidOperationException("StyleControlLocalizationNode.SwapChildren must not be called because this node does not have children");
        }

        #endregion

        /// <summary>
        /// True if any slot has a base text that is not empty.
        /// </summary>
        internal bool ContainsBaseTexts() {
            foreach (LocalizationTextEntry item in _languageTexts) {
                if (!item.BaseEmpty) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only if every slot is base-only, and also true when there are no languages.
        /// </summary>
        internal bool ContainsBaseOnlyTexts() {
            foreach (LocalizationTextEntry item in _languageTexts) {
                if (!item.Empty || item.CompletelyEmpty) {
                    return false;
                }
            }
            return true;
        }
    
    }
}
