/*
 * View model of the strings table. Column 0 holds the key, and each further column holds one
 * language. Each top-level row is a StyleControlLocalizationNode. Load rebuilds all rows and
 * language columns from a StyleModel and adds one placeholder row with an empty key for typing new
 * keys. Edits made in the table are turned into the KeyModified, LocalizationModified and
 * LocalizationAdded events. The rows themselves change only through methods such as AddNode,
 * FillEmptyNode and AddLanguage. Adding or removing a language is wrapped in BeginCompoundAction
 * and EndCompoundAction events. Sorting orders rows by key with the placeholder row last.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor {
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;

    using Res = PELTELOR.ElreVia.VisualStyles.Resources.Strings;
    #endregion

    internal class StyleControlLocalizationModel : AbstractTreeTableModel {

        
        /// <summary>
        /// Creates the key column once. Load removes columns only down to index 1, so this column
        /// survives reloads.
        /// </summary>
        internal StyleControlLocalizationModel() {

            UnderlyingModel.AddColumn(
                Res.Name, 
                HorizontalAlignment.Left, 
                new BaseStyleAwareLocalizationRenderer(), 
                TextBoxTreeTableViewEditor.TextBox, 
                true);
        }

        /// <summary>
        /// Removes rows from last to first so that removals do not shift the rows still to be
        /// removed. It then removes every language column, appends one column per language, and
        /// merges the entries of all languages into one row per key.
        /// </summary>
        internal void Load(StyleModel model) {

            this._readonly = model.ReadOnly;

            // prepare Model
            for (int i = Sentinel.ChildCount - 1; i >= 0; i--) {
                UnderlyingModel.RemoveRootNode(Sentinel.GetChild(i) as StyleControlLocalizationNode);
            }
            for (int i = UnderlyingModel.ColumnCount - 1; i >= 1; i--) {
                UnderlyingModel.RemoveColumn(i);
            }

            //get the language columns
            IEnumerable<LocalizationLanguage> allLanguages = model.DataModel.Localization.GetAllLanguages();

            // The count fixes the size of each new row's text array before any text is read.
            int languageCount = 0;
            foreach (var language in allLanguages) {
                InsertLanguageColumn(UnderlyingModel.ColumnCount, language.Language);
                languageCount++;
            }

            Dictionary<string, StyleControlLocalizationNode> keyToNode = new Dictionary<string, StyleControlLocalizationNode>();

            //fill the table with the texts
            int languageIndex = 0;
            foreach (var language in allLanguages) {

                foreach (KeyValuePair<string, LocalizationTextEntry> pair in language.GetAllTextEntries()) {

                    // Example: key "OK" in the first and second language gives one row with slots
                    // 0 and 1 set. The second language updates the row found here instead of
                    // adding a new one.
                    if (keyToNode.TryGetValue(pair.Key, out StyleControlLocalizationNode node)) {
                        //update existing node
                        node.SetTextEntry(languageIndex, pair.Value);
                        RaiseChanged(node);
                    }
                    else {
                        //new node
                        node = new StyleControlLocalizationNode(this, pair.Key, languageCount);
                        node.SetTextEntry(languageIndex, pair.Value);
                        keyToNode.Add(pair.Key, node);
                        UnderlyingModel.AddRootNode(node);
                    }
                }
                languageIndex++;
            } // foreach Language

            // The placeholder row is added after all real rows.
            EnsureEmptyNode();
        }

        private void InsertLanguageColumn(int index, string name) {
            UnderlyingModel.InsertColumn(index, name, HorizontalAlignment.Left, new BaseStyleAwareLocalizationRenderer(), TextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Only the last row is checked for the empty key, which relies on sorting keeping the
        /// placeholder last.
        /// </summary>
        private void EnsureEmptyNode() {
            if (Sentinel.ChildCount > 0) {

                if (Sentinel.GetChild(Sentinel.ChildCount - 1) is StyleControlLocalizationNode lastNode) { // the last one because we sort later
                    if (lastNode.Key == string.Empty) {
                        return; // an empty node alreay exists.
                    }
                }
            }
            StyleControlLocalizationNode emptyNode = new StyleControlLocalizationNode(this, string.Empty, LanguageCount);
            UnderlyingModel.AddRootNode(emptyNode);
        }

        /// <summary>
        /// All columns except the key column.
        /// </summary>
        int LanguageCount {
            get { return UnderlyingModel.ColumnCount - 1; }
        }

        void RaiseChanged(ITreeTableNode node) {

            RaiseChanged(CreateEventArgs(node));
        }

        /// <summary>
        /// The event carries the row's position among the top-level rows.
        /// </summary>
        TreeTableModelEventArgs CreateEventArgs(ITreeTableNode node) {
            return new TreeTableModelEventArgs(null, Sentinel.GetIndex(node), node);
        }

        internal event EventHandler<StyleLanguageKeyModifiedEventArgs> KeyModified;
        internal event EventHandler<StyleLanguageLocalizationModifiedEventArgs> LocalizationModified;
        internal event EventHandler<StyleLanguageLocalizationAddedEventArgs> LocalizationAdded;

        internal event EventHandler BeginCompoundAction;
        internal event EventHandler EndCompoundAction;

        /// <summary>
        /// These three raisers do nothing when no handler is attached.
        /// </summary>
        internal void RaiseKeyInserted(string key, LocalizationTextEntry[] languageTexts) {
            if (LocalizationAdded != null) {
                LocalizationAdded(this, new StyleLanguageLocalizationAddedEventArgs(key, languageTexts));
            }
        }

        internal void RaiseKeyChanged(StyleControlLocalizationNode node, string newValue) {
            if (KeyModified != null) {
                KeyModified(this, new StyleLanguageKeyModifiedEventArgs(node.Key, newValue));
            }
        }

        internal void RaiseLanguageTextChanged(StyleControlLocalizationNode node, int languageIndex, string newValue) {

            if (LocalizationModified != null) {
                LocalizationModified(this, new StyleLanguageLocalizationModifiedEventArgs(node.Key, newValue, languageIndex));
            }
        }

        internal void AddNode(StyleControlLocalizationNode node) {
            UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// Resets the empty node to empty texts
        /// </summary>
        internal void ClearEmptyNode() {
            // Gives every language slot of the placeholder row a fresh empty entry.
            StyleControlLocalizationNode emptyNode = GetEmptyNode();
            for (int i = 0; i < LanguageCount; i++) {
                emptyNode.SetTextEntry(i, LocalizationTextEntry.CreateEmpty());
            }
        }

        internal void RemoveNodeByKey(string key) {
            StyleControlLocalizationNode node = FindNodeByKey(key);

            UnderlyingModel.RemoveRootNode(node);
        }  

        /// <summary>
        /// languageTexts needs at least as many entries as there are language columns.
        /// </summary>
        internal void FillEmptyNode(LocalizationTextEntry[] languageTexts) {
            StyleControlLocalizationNode emptyNode = GetEmptyNode();
            for (int i = 0; i < LanguageCount; i++) {
                emptyNode.SetTextEntry(i, languageTexts[i]);
            }
        }

        /// <summary>
        /// Computes the new language's sorted position, inserts an empty slot there in every row,
        /// and adds the column one to the right of that position. Example: columns "de" and "fr"
        /// plus new "en" give index 1 and column 2.
        /// </summary>
        internal int AddLanguage(string newLang) {

            int newLanguageIndex = -1;

            CompoundAction(delegate () {
                newLanguageIndex = GetLanguageIndex(newLang);

                // update nodes 
                for (int i = 0; i < Sentinel.ChildCount; i++) {
                    (Sentinel.GetChild(i) as StyleControlLocalizationNode).InsertLanguage(newLanguageIndex);
                }

                InsertLanguageColumn(newLanguageIndex + 1, newLang);
            });
            return newLanguageIndex;
        }

        /// <summary>
        /// Drops the slot for the named language from every row, then drops its column at index
        /// plus one.
        /// </summary>
        internal void RemoveLanguage(string language) {

            CompoundAction(delegate () {

                int index = GetLanguageIndex(language);

                // update nodes 
                for (int i = 0; i < Sentinel.ChildCount; i++) {
                    (Sentinel.GetChild(i) as StyleControlLocalizationNode).RemoveLanguage(index);
                }

                UnderlyingModel.RemoveColumn(index + 1);
            });
        }
        readonly IComparer ComparerLexicalByKey = new LexicalComparerByKey();

        bool _readonly;
        public bool ReadOnly {
            get { return _readonly; }
        }

        /// <summary>
        /// The placeholder row is the one whose key is empty.
        /// </summary>
        StyleControlLocalizationNode GetEmptyNode() {
            return FindNodeByKey(string.Empty);
        }

        /// <summary>
        /// Sorts the current language column names, adding the given name if it is absent, and
        /// returns the name's rank. That rank equals a column's position only while the language
        /// columns are in that sorted order. A repeated column name makes SortedList.Add throw.
        /// </summary>
        int GetLanguageIndex(string language) {
            var columns = new System.Collections.Generic.SortedList<string, object>();
            for (int i = 1; i < UnderlyingModel.ColumnCount; i++) {
                columns.Add(GetColumnName(i), null);
            }
            if (!columns.ContainsKey(language)) {
                columns.Add(language, null);
            }
            return columns.IndexOfKey(language);
        }

        /// <summary>
        /// Scans the top-level rows in order and returns the first key match, or null if there is
        /// none.
        /// </summary>
        internal StyleControlLocalizationNode FindNodeByKey(string key) {
            return FindNodeByPredicate(delegate (StyleControlLocalizationNode node) {
                return node.Key == key;
            });
        }

        StyleControlLocalizationNode FindNodeByPredicate(Predicate<StyleControlLocalizationNode> predicate) {
            for (int i = 0; i < Sentinel.ChildCount; i++) {

                if (Sentinel.GetChild(i) is StyleControlLocalizationNode node) {
                    if (predicate(node)) {
                        return node;
                    }
                }
            }
            return null;
        }

        internal void RefreshNodeByKey(string key) {
            StyleControlLocalizationNode node = FindNodeByKey(key);

            RaiseChanged(CreateEventArgs(node));

        }

        internal void RefreshEmptyNode() {

            StyleControlLocalizationNode node = GetEmptyNode();

            RaiseChanged(CreateEventArgs(node));
        }

        internal void SortModel() {

            UnderlyingModel.Sort(Sentinel, true, ComparerLexicalByKey);
        }

        /// <summary>
        /// EndCompoundAction is raised in a finally block, so it follows BeginCompoundAction even
        /// when the callback throws.
        /// </summary>
        void CompoundAction(VoidDelegate callback) {
            try {
                if (BeginCompoundAction != null) {
                    BeginCompoundAction(this, EventArgs.Empty);
                }
                callback();

            }
            finally {
                if (EndCompoundAction != null) {
                    EndCompoundAction(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Orders rows by key and places the empty-key placeholder after every other row. A null
        /// argument compares lower than any row. Any argument that is not a row throws
        /// ArgumentException.
        /// </summary>
        private class LexicalComparerByKey : IComparer {

            public int Compare(object x, object y) {

                // <null> is sorted to the end
                if (x == null && y != null) {
                    return -1;
                }
                if (y == null && x != null) {
                    return 1;
                }

                if (x == null && y == null) {
                    return 0;
                }

                if (x is StyleControlLocalizationNode first && y is StyleControlLocalizationNode second) {

                    // empty key appears at the end 
                    if (first.Key == string.Empty && second.Key != string.Empty) {
                        return 1;
                    }
                    if (second.Key == string.Empty && first.Key != string.Empty) {
                        return -1;
                    }
                    // Uses string.CompareTo, which compares using the current culture.
                    return first.Key.CompareTo(second.Key);
                }
                else {
                    throw new ArgumentException("Unexpected types for comparison");
                }
            }
        }
    }
}
