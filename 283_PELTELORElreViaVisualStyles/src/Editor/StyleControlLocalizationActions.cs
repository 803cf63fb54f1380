/*
 * Undoable edits for the strings page of the style editor. Each action changes two things
 * together: the data model's localization table, which holds languages with text entries by key,
 * and the tree-table view model, which holds one node per key. DoUndo reverses what DoRedo did.
 * Several actions record the prior state during DoRedo and restore it in DoUndo, so DoUndo must
 * only run after DoRedo. A language's position in GetAllLanguages order is used as the slot in
 * each node's text array, and that slot plus one is the view column, because column 0 holds the
 * key. The selection actions store row keys and a focused column, and put them back when replayed.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor {

    #region using

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Utilities;
    using Res = PELTELOR.ElreVia.VisualStyles.Resources.Strings;

    #endregion

    /// <summary>
    /// Shared base for the strings-page actions. It gives access to the data model's localization
    /// table and to the control's view model, and it provides the duplicate-key checks used before
    /// a key is created or renamed.
    /// </summary>
    internal abstract class AbstractLocalizationControlAction : AbstractUndoAction {

        #region ctor

        internal AbstractLocalizationControlAction(StyleControlLocalization control)
            : base(control) {
        }

        #endregion

        #region properties

        /// <summary>
        /// Every action derived from this class reports the strings page as the page it affects.
        /// </summary>
        protected override StyleControlPageType AffectedPage {
            get {
                return StyleControlPageType.Strings;
            }
        }
        
        protected LocalizationTable Localization { get { return this.DataModel.Localization; } }

        protected StyleControlLocalizationModel LocalizationModel { get { return this.LocalizationControl.LocalizationModel; } }


        #endregion

        #region methods

        /// <summary>
        /// Looks only at the data model and returns true as soon as any language has an entry for
        /// the key.
        /// </summary>
        protected bool DoesAnyLanguageContainText(string key) {
            foreach (LocalizationLanguage language in Localization.GetAllLanguages()) {
                if (language.GetTextEntry(key) != null) {
                    // duplicate info only available in language, not in viewmodel
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the top-level rows of the view model. This check is needed as well as the
        /// language check because InsertLocalizationAction does not store empty texts. A key can
        /// therefore exist as a row while no language has an entry for it.
        /// </summary>
        protected bool DoesViewModelContainText(string key) {
            for (int i = 0; i < LocalizationModel.Sentinel.ChildCount; i++) {

                if (LocalizationModel.Sentinel.GetChild(i) is StyleControlLocalizationNode node) {
                    if (node.Key == key) {
                        // duplicate info only available in viewmodel, not in model
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

    }

    /// <summary>
    /// Renames a key in every language and on its row. Undo performs the same rename in the other
    /// direction.
    /// </summary>
    internal class AssignLocalizationKeyAction : AbstractLocalizationControlAction {


        private string _newValue;
        private string _oldValue;

        #region ctor

        internal AssignLocalizationKeyAction(StyleControlLocalization control,
            string newValue, string oldValue)
            : base(control) {
            this._newValue = newValue;
            this._oldValue = oldValue;
        }

        #endregion

        #region methods

        /// <summary>
        /// The data model goes first, and its duplicate check throws before any language is
        /// changed. A rejected rename therefore leaves the row untouched.
        /// </summary>
        protected override void DoRedo() {
            RenameInDataModel(_newValue, _oldValue);
            RenameNode(_newValue, _oldValue);
        }

        /// <summary>
        /// Undo runs the same duplicate check on the old key, so undo throws if that key has been
        /// taken in the meantime.
        /// </summary>
        protected override void DoUndo() {
            RenameInDataModel(_oldValue, _newValue);
            RenameNode(_oldValue, _newValue);
        }

        /// <summary>
        /// Looks the row up by its current key before renaming it. The Key setter throws for a null
        /// or empty new key. The row is refreshed and focused on the key column under its new name,
        /// then the rows are resorted because they are ordered by key.
        /// </summary>
        private void RenameNode(string newValue, string oldValue) {

            StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(oldValue);

            node.Key = newValue;

            // model must refresh the node
            LocalizationControl.RefreshNodeByKeyAndFocus(newValue, 0);
            LocalizationControl.TriggerResortModel();
        }

        /// <summary>
        /// newValue is checked against both models, and the call throws InvalidOperationException
        /// with the DuplicateTexts message if it is already in use. Otherwise each language is
        /// asked to rename oldValue, passing the arguments in the same new-then-old order.
        /// </summary>
        private void RenameInDataModel(string newValue, string oldValue) {
            if (DoesAnyLanguageContainText(newValue) || DoesViewModelContainText(newValue)) {
                throw new InvalidOperationException(string.Format(Res.DuplicateTexts, newValue));
            }
            foreach (LocalizationLanguage language in Localization.GetAllLanguages()) {
                language.RenameKey(newValue, oldValue);
            }
        }

        #endregion
    }

    /// <summary>
    /// Sets the text of one language for one key. _index is the language's position, and the
    /// returned previous entry is what undo writes back.
    /// </summary>
    internal class AssignLocalizationTextAction : AbstractLocalizationControlAction {

        private string _key;
        private int _index;

        private LocalizationTextEntry _newText;
        private LocalizationTextEntry _oldText;

        #region ctor

        internal AssignLocalizationTextAction(StyleControlLocalization control,
            string key, int languageIndex, string newText)
            : base(control) {
            this._key = key;
            this._index = languageIndex;

            // The new entry carries no base text. When an entry already exists, AssignText
            // rebuilds it with that entry's base text.
            this._newText = new LocalizationTextEntry(newText, null);
        }

        #endregion

        protected override void DoRedo() {
            // The entry that was replaced is kept for undo. Undo reassigns it and ignores what
            // that second call returns.
            _oldText = AssignText(this._newText);
        }

        protected override void DoUndo() {
            AssignText(this._oldText);
        }

        /// <summary>
        /// For a real key, an existing entry is removed and added again with the new text and the
        /// old base text. If there was no entry, the new one is simply added. For the placeholder
        /// row, whose key is empty, no language is touched, and the old value is rebuilt from the
        /// cell's currently shown text. In every case the row's slot is updated and the cell is
        /// refreshed.
        /// </summary>
        private LocalizationTextEntry AssignText(LocalizationTextEntry newTextEntry) {
            LocalizationLanguage language = GetLanguage(_index);

            LocalizationTextEntry oldTextEntry;
            StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(_key);
            // An empty key marks the placeholder row for a key not yet entered, so there is
            // nothing in the languages to update.
            if (_key != string.Empty) {
                oldTextEntry = language.GetTextEntry(_key);
                if (oldTextEntry != null) {
                    language.RemoveByKey(_key);

                    // never copy basetext in style editor!
                    newTextEntry = new LocalizationTextEntry(
                        (newTextEntry.Text == string.Empty && !oldTextEntry.BaseEmpty ) ? null : newTextEntry.Text, 
                        oldTextEntry.BaseText);

                    language.AddTextEntry(_key, newTextEntry);
                }
                else {
                    language.AddTextEntry(_key, newTextEntry);
                }
            }
            else {
                oldTextEntry = new LocalizationTextEntry((string)node.GetValue(ColumnIndex), null);
            }
            node.SetTextEntry(_index, newTextEntry);
            LocalizationControl.RefreshNodeByKeyAndFocus(_key, ColumnIndex);

            // oldTextEntry is null only when the language had no entry for the key. In that case
            // undo is given an empty entry.
            return oldTextEntry ?? LocalizationTextEntry.CreateEmpty();
        }

        /// <summary>
        /// Uses the position in GetAllLanguages order, the same order the view model's text slots
        /// are expected to follow.
        /// </summary>
        private LocalizationLanguage GetLanguage(int index) {
            return Fun.Nth<LocalizationLanguage>(index, Localization.GetAllLanguages());
        }

        /// <summary>
        /// Column 0 holds the key, so language 0 is column 1, language 1 is column 2, and so on.
        /// </summary>
        int ColumnIndex {
            get {
                return _index + 1;
            }
        }      
    }

    /// <summary>
    /// Resets the placeholder row's texts. Undo writes back the texts given to the constructor.
    /// </summary>
    internal class ClearEmptyNodeAction : AbstractLocalizationControlAction {

        private LocalizationTextEntry[] _languageTexts;

        #region ctor

        internal ClearEmptyNodeAction(StyleControlLocalization control, LocalizationTextEntry[] languageTexts)
            : base(control) {
            _languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
        }

        #endregion
        protected override void DoRedo() {
            LocalizationModel.ClearEmptyNode();
            LocalizationModel.RefreshEmptyNode();
        }

        protected override void DoUndo() {

            LocalizationModel.FillEmptyNode(_languageTexts);
            LocalizationModel.RefreshEmptyNode();
        }
    }

    /// <summary>
    /// Turns a new key and its per-language texts into a real row. Redo returns the key.
    /// </summary>
    internal class InsertLocalizationAction : AbstractLocalizationControlAction {

        private string _newKey;
        private LocalizationTextEntry[] _languageTexts;
        #region ctor

        internal InsertLocalizationAction(StyleControlLocalization control, string newKey, LocalizationTextEntry[] languageTexts, bool fillEmptyNodeOnUndo)
            : base(control) {

            this._newKey = newKey;
            this._languageTexts = LocalizationTextEntry.CloneArray(languageTexts);
            // Set when undo should put the texts back into the placeholder row they came from.
            this._fillEmptyNodeOnUndo = fillEmptyNodeOnUndo;
        }
        #endregion

        /// <summary>
        /// Makes the inserted key the result of Redo for the caller.
        /// </summary>
        public override object Redo() {
            base.Redo();
            return _newKey; 
        }
                    
        bool _fillEmptyNodeOnUndo;
        protected override void DoRedo() {

            // The key must be free in both the languages and the rows, otherwise an
            // InvalidOperationException is thrown before anything changes.
            if (DoesAnyLanguageContainText(_newKey) || DoesViewModelContainText(_newKey)) {
                throw new InvalidOperationException(string.Format(Res.DuplicateTexts, _newKey));
            }

            // i pairs each language with the text at the same position, so _languageTexts needs
            // one entry per language. Empty texts are not stored in the language at all.
            int i = 0;
            foreach (LocalizationLanguage language in Localization.GetAllLanguages()) {
                if (!_languageTexts[i].Empty) {
                    language.AddTextEntry(_newKey, this._languageTexts[i]);
                }
                i++;
            }

            // The new row gets all texts, including empty ones, and the placeholder row is cleared
            // because its content now lives in the new row. Resorting moves the row into key order
            // with the placeholder last, and focus goes to its key cell.
            LocalizationModel.AddNode(new StyleControlLocalizationNode(LocalizationModel, this._newKey, this._languageTexts));
            LocalizationModel.ClearEmptyNode();
            LocalizationControl.TriggerResortModel();
            LocalizationControl.RefreshNodeByKeyAndFocus(_newKey, 0);
        }

        /// <summary>
        /// Removes the key from every language, including languages that never received a text.
        /// </summary>
        protected override void DoUndo() {

            foreach (LocalizationLanguage language in Localization.GetAllLanguages()) {
                language.RemoveByKey(_newKey);
            }

            LocalizationModel.RemoveNodeByKey(_newKey);

            if (_fillEmptyNodeOnUndo) {
                LocalizationModel.FillEmptyNode(this._languageTexts);
            }

            // Focus returns to the placeholder row, whose key is empty.
            LocalizationControl.RefreshNodeByKeyAndFocus(string.Empty, 0);
        }

    }

    /// <summary>
    /// Deletes a key from every language and removes its row. Redo records what each language held
    /// so undo can recreate both.
    /// </summary>
    internal class RemoveLocalizationAction : AbstractLocalizationControlAction {

        string _keyToRemove;
        LocalizationTextEntry[] _languageTextsRemoved;

        #region ctor

        internal RemoveLocalizationAction(StyleControlLocalization control, string key)
            : base(control) {
            _keyToRemove = key;
        }

        #endregion

        protected override void DoRedo() {
            List<LocalizationTextEntry> removedLanguageTexts = new List<LocalizationTextEntry>();
            foreach (var item in Localization.GetAllLanguages()) {
                LocalizationTextEntry textEntry = item.GetTextEntry(_keyToRemove);
                // One entry is recorded per language, even when the language had none, so
                // positions still line up with languages on undo.
                removedLanguageTexts.Add(textEntry == null || textEntry.CompletelyEmpty ?
                     LocalizationTextEntry.CreateEmpty() : textEntry);
                item.RemoveByKey(_keyToRemove);
            }
            _languageTextsRemoved = removedLanguageTexts.ToArray();
            LocalizationModel.RemoveNodeByKey(_keyToRemove);
        }

        /// <summary>
        /// Only recorded entries that are not completely empty are written back. The row gets back
        /// every recorded slot and is then resorted into place.
        /// </summary>
        protected override void DoUndo() {

            int i = 0;
            foreach (var item in Localization.GetAllLanguages()) {
                if (!_languageTextsRemoved[i].CompletelyEmpty) {
                    item.AddTextEntry(_keyToRemove, _languageTextsRemoved[i]);
                }
                i++;
            }

            LocalizationModel.AddNode(new StyleControlLocalizationNode(LocalizationModel, this._keyToRemove, this._languageTextsRemoved));
            LocalizationControl.TriggerResortModel();
        }

    }

    /// <summary>
    /// Clears the explicit per-language texts of a key while keeping each entry's base text. Undo
    /// puts the recorded texts back.
    /// </summary>
    internal class RemoveExplicitTextsAction : AbstractLocalizationControlAction {

        string _keyToClear;
        string[] _explicitTextsRemoved;

        #region ctor

        internal RemoveExplicitTextsAction(StyleControlLocalization control, string key)
            : base(control) {
            _keyToClear = key;
        }

        #endregion

        protected override void DoRedo() {
            List<string> removedTexts = new List<string>();

            // fetch node to access texts
            StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(_keyToClear);
            int i = 0;
            foreach (var item in Localization.GetAllLanguages()) {
                LocalizationTextEntry existingTextEntry = item.GetTextEntry(_keyToClear);
                if (existingTextEntry != null) {
                    // Records the entry's Text when it is not Empty. Otherwise it records "" when
                    // the base is empty and null when it is not. The replacement entry keeps the
                    // base text, and its text becomes "" if the base is empty or null otherwise.
                    removedTexts.Add(existingTextEntry.Empty ? (existingTextEntry.BaseEmpty ? string.Empty : null) : existingTextEntry.Text);
                    LocalizationTextEntry newTextEntry = new LocalizationTextEntry(
                        existingTextEntry.BaseEmpty ? string.Empty : null, existingTextEntry.BaseText);
                    // update model
                    item.ReplaceEntry(_keyToClear, newTextEntry);
                    UpdateNodeWithEntry(node, i, newTextEntry);
                    
                }
                else {
                    // A language without an entry records "", which undo treats as nothing to add
                    // back.
                    removedTexts.Add(string.Empty);
                }
                i++;
            }

            _explicitTextsRemoved = removedTexts.ToArray();
        }
        /// <summary>
        /// Existing entries get their recorded text back with their current base text. A language
        /// that has no entry now gets a new entry only if its recorded text is not "".
        /// </summary>
        protected override void DoUndo() {
            StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(_keyToClear);
            int languageIndex = 0;
            foreach (var item in Localization.GetAllLanguages()) {
                LocalizationTextEntry existingTextEntry = item.GetTextEntry(_keyToClear);
                if (existingTextEntry != null) {
                    LocalizationTextEntry newTextEntry = new LocalizationTextEntry(_explicitTextsRemoved[languageIndex], existingTextEntry.BaseText);
                    item.ReplaceEntry(_keyToClear, newTextEntry);
                    UpdateNodeWithEntry(node, languageIndex, newTextEntry);
                }
                else if (_explicitTextsRemoved[languageIndex] != string.Empty) {
                    LocalizationTextEntry newTextEntry = new LocalizationTextEntry(_explicitTextsRemoved[languageIndex], null);
                    item.AddTextEntry(_keyToClear, newTextEntry);
                    UpdateNodeWithEntry(node, languageIndex, newTextEntry);
                }

                languageIndex++;
            }
        }

        /// <summary>
        /// Writes one slot of the row and refreshes that row's display, without changing focus.
        /// </summary>
        void UpdateNodeWithEntry(StyleControlLocalizationNode node, int languageIndex, LocalizationTextEntry entry) {
            node.SetTextEntry(languageIndex, entry);
            LocalizationControl.RefreshNodeByKey(_keyToClear);
        }
    }

    /// <summary>
    /// Base class for selection and focus actions in the localization control.
    /// </summary>
    internal abstract class LocalizationSelectAndFocusActionBase : AbstractLocalizationControlAction {

        #region ctor

        /// <summary>
        /// With forUndoOnly set, redo does nothing, and only undo restores the stored selection and
        /// focus.
        /// </summary>
        internal LocalizationSelectAndFocusActionBase(StyleControlLocalization control, bool forUndoOnly)
            : base(control) {

            this._forUndoOnly = forUndoOnly;
        }

        #endregion

        #region private fields

        /// <summary>
        /// Rows are stored by key rather than by position, so replay still works after the rows
        /// have been resorted. A column of -1 means nothing was focused.
        /// </summary>
        protected string _focusedNodeKey;
        protected int _focusedColumn;
        private bool _forUndoOnly;

        protected List<string> _selectedKeys = new List<string>();
        #endregion

        #region ControlActionBase members

        protected override void DoUndo() {
            Replay();
        }

        protected override void DoRedo() {
            if (!_forUndoOnly) {
                Replay();
            }
        }
        #endregion

        #region internal methods
        internal int FocusedColumn {
            get { return _focusedColumn; }
            set { _focusedColumn = value; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Selects the stored rows first. The stored cell is then focused only when a key is set
        /// and the column is not -1.
        /// </summary>
        private void Replay() {
            LocalizationControl.SelectNodesByKeys(_selectedKeys);
            if (_focusedNodeKey != null && _focusedColumn != -1) {
                // select focused cell
                LocalizationControl.FocusNodeByKey(this._focusedNodeKey, this._focusedColumn);
            }
        }
        #endregion
    }


    /// <summary>
    /// UndoAction to catpure selection and focus before an action.
    /// </summary>
    internal class LocalizationCaptureSelectionAndFocusUndoAction
        : LocalizationSelectAndFocusActionBase {

        #region ctor

        /// <summary>
        /// Capture runs in the constructor, so the object must be created before the change whose
        /// prior state it records.
        /// </summary>
        internal LocalizationCaptureSelectionAndFocusUndoAction(StyleControlLocalization control, bool forUndoOnly)
            : base(control, forUndoOnly) {

            Capture();
        }
        #endregion

        /// <summary>
        /// Copies the keys of the selected rows, plus the focused row and column when the control
        /// reports one.
        /// </summary>
        private void Capture() {

            this._selectedKeys.Clear();
            foreach (StyleControlLocalizationNode node in LocalizationControl.SelectedLocalizationNodes) {
                _selectedKeys.Add(node.Key);
            }

            if (LocalizationControl.GetFocusedNode(out StyleControlLocalizationNode focusedNode, out int column)) {
                _focusedNodeKey = focusedNode.Key;
                _focusedColumn = column;
            }
            else {
                _focusedNodeKey = null;
                _focusedColumn = -1;
            }
        }
    }

    /// <summary>
    /// Selects a given set of rows and focuses the key cell of one of them, on both redo and undo.
    /// </summary>
    internal class LocalizationSelectExplicitNodesAction : LocalizationSelectAndFocusActionBase {

        internal LocalizationSelectExplicitNodesAction(
            StyleControlLocalization control, IEnumerable<string> keysToSelect, string keyToFocus)

            : base(control, false) {

            _focusedNodeKey = keyToFocus;
            _selectedKeys = new List<string>(keysToSelect);

            // Column 0 is the key column. If keyToFocus is null, replay selects the rows without
            // focusing any cell.
            this._focusedColumn = 0;
        }
    }

    /// <summary>
    /// Adds a language by name to both models, optionally filling it from an existing language.
    /// Undo removes the language by name from both.
    /// </summary>
    internal class AddLanguageAction : AbstractLocalizationControlAction {

        string _newLangName;
        string _optCopyTextsFrom;

        #region ctor

        internal AddLanguageAction(StyleControlLocalization control, string newLangName, string optCopyTextsFrom)
            : base(control) {
            _newLangName = newLangName;
            _optCopyTextsFrom = optCopyTextsFrom;
        }

        #endregion

        protected override void DoUndo() {
            Localization.RemoveLanguage(_newLangName);
            LocalizationModel.RemoveLanguage(_newLangName);
        }

        protected override void DoRedo() {
            LocalizationLanguage addedLanguage = Localization.AddLanguage(_newLangName);
            // The returned index is the new language's slot in every row, and columnIndex here is
            // that slot, not a view column.
            int columnIndex = LocalizationModel.AddLanguage(_newLangName);

            if (this._optCopyTextsFrom != null) {

                // For every entry of the named source language, the copy is converted with
                // FromTextOrEmpty. It is then stored in the new language and in the matching row,
                // which must already exist.
                foreach (KeyValuePair<string, LocalizationTextEntry> entry in 
                    Fun.Find<LocalizationLanguage>(lang => lang.Language == this._optCopyTextsFrom, Localization.GetAllLanguages()).GetAllTextEntries()) {
                    LocalizationTextEntry strippedNewTextEntry = LocalizationTextEntry.FromTextOrEmpty(entry.Value);
                    addedLanguage.AddTextEntry(entry.Key, strippedNewTextEntry);
                    LocalizationModel.FindNodeByKey(entry.Key).SetTextEntry(columnIndex, strippedNewTextEntry);
                    LocalizationControl.RefreshNodeByKey(entry.Key);
                }
            }

        }
    }

    /// <summary>
    /// Removes a language from both models. Redo snapshots its entries by key so that undo can
    /// rebuild them.
    /// </summary>
    internal class RemoveLanguageAction : AbstractLocalizationControlAction {

        #region ctor

        internal RemoveLanguageAction(StyleControlLocalization control, string language)
            : base(control) {
            this._language = language;
        }
        #endregion
        string _language;
        Dictionary<string, LocalizationTextEntry> _dictTexts;
        
        /// <summary>
        /// Re-adds the language, then writes each recorded entry into the language and into the
        /// row's slot at the index the view model returns.
        /// </summary>
        protected override void DoUndo() {
            
            LocalizationLanguage language = Localization.AddLanguage(_language);
            int columnIndex = LocalizationModel.AddLanguage(_language);

            foreach (KeyValuePair<string, LocalizationTextEntry> item in _dictTexts) {

                language.AddTextEntry(item.Key, item.Value);
                LocalizationModel.FindNodeByKey(item.Key).SetTextEntry(columnIndex, item.Value);
                LocalizationControl.RefreshNodeByKey(item.Key);
            }
        }

        protected override void DoRedo() {
            // The language is found by name before removal. Its entries are copied into a fresh
            // dictionary on every redo.
            var language = Fun.Find<LocalizationLanguage>(test => test.Language == _language, Localization.GetAllLanguages());

            _dictTexts = new Dictionary<string, LocalizationTextEntry>();

            foreach (var item in language.GetAllTextEntries()) {
                _dictTexts.Add(item.Key, item.Value);
            }
            Localization.RemoveLanguage(_language);
            LocalizationModel.RemoveLanguage(_language);
        }
        
    }
}
