/*
 * Shows the localization entries of a style model in a tree table view and turns the edits its
 * localization model raises (key renames, text changes, added entries) into undoable actions that
 * the parent StyleControl executes. Standard commands (copy, cut, paste, delete, add, rename and
 * remove language) are enabled and run here, each inside a compound modification that suspends
 * view updates, shows a wait cursor and brackets a compound action on the parent. When the model
 * is swapped, selection and focus are saved per file path through EditorOptions and restored after
 * the new model loads. Focus requests are held in a DeferredFocus and run on the primary thread
 * from ExecuteOptionalDeferredActions, which also resorts the model when TriggerResortModel was
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// The localization control of the visual styles editor
    /// </summary>
    public class StyleControlLocalization : UserControl, IStyleModelDisplayControl
    {
        /// <summary>
        /// Holds a focus request (key, column, selection mode) so it can be applied after the view
        /// has been rebuilt. The node is looked up by key only when Execute runs, so a key removed
        /// in the meantime leads to no action.
        /// </summary>
        private class DeferredFocus
        {
            private int _columnIndex;
            private string _key;
            /// <summary>
            /// When true, Execute clears the whole selection and selects only the focused node;
            /// when false the existing selection is left as it is.
            /// </summary>
            private bool _selectOnlyFocusedNode;

            internal DeferredFocus(string key, int columnIndex, bool selectOnlyFocusedNode)
            {
                _key = key;
                _columnIndex = columnIndex;
                _selectOnlyFocusedNode = selectOnlyFocusedNode;
            }

            //performs the focusing
            //has to be called after the update has been done in this control, otherwise the focus gets lost
            internal void Execute(StyleControlLocalization control)
            {
                // Looking up by key instead of holding a node reference keeps this valid across a
                // reload or resort of the model.
                ITreeTableNode foundNode = control.LocalizationModel.FindNodeByKey(_key);
                if (foundNode != null)
                {
                    if (_selectOnlyFocusedNode)
                    {
                        control._ttv.DeselectAll();
                    }
                    TreeTableViewNode viewNode = control._ttv.GetViewNode(foundNode);
                    if (_selectOnlyFocusedNode)
                    {
                        viewNode.Selected = true;
                    }
                    // The row is scrolled into view at the target column before the cell is
                    // focused, and the view itself then takes keyboard focus.
                    viewNode.EnsureVisible(_columnIndex);
                    viewNode.Focus(_columnIndex);
                    control._ttv.Focus();
                }
            }
        }

        #region fields

        /// <summary>
        /// Executes every undo action and brackets compound actions; the constructor guarantees it
        /// is not null.
        /// </summary>
        private StyleControl _parent;

        /// <summary>
        /// The style model being displayed; null until SetModel receives a model.
        /// </summary>
        private StyleModel _dataModel;

        /// <summary>
        /// Set by TriggerResortModel and read by ExecuteOptionalDeferredActions, which sorts the
        /// model when it is set.
        /// </summary>
        private bool _bResortModel;
        /// <summary>
        /// Pending focus request; a later request replaces an earlier one, and
        /// ExecuteOptionalDeferredActions clears it in its finally block.
        /// </summary>
        private DeferredFocus _deferredFocus;

        private IContainer components;
        private TreeTableView _ttv;
        private Button _baseResoutionFailedHint;

        #endregion

        /// <summary>
        /// SetModel(null) installs an empty localization model, so LocalizationModel and its cast
        /// are valid right after construction.
        /// </summary>
        public StyleControlLocalization(StyleControl parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            _parent = parent;
            InitializeComponent();
            SetModel(null);
        }

        #region Model Handling

        /// <summary>
        /// Subscribes to the five model events; paired with DetachFromModel so a replaced model no
        /// longer routes edits into this control. A null model is ignored.
        /// </summary>
        private void AttachToModel(StyleControlLocalizationModel model)
        {
            if (model != null)
            {
                model.KeyModified += OnKeyModified;
                model.LocalizationModified += OnLocalizationModified;
                model.LocalizationAdded += OnLocalizationAdded;

                model.BeginCompoundAction += OnBeginCompoundAction;
                model.EndCompoundAction += OnEndCompoundAction;
            }
        }
       
        private void DetachFromModel(StyleControlLocalizationModel model)
        {
            if (model != null)
            {
                model.KeyModified -= OnKeyModified;
                model.LocalizationModified -= OnLocalizationModified;
                model.LocalizationAdded -= OnLocalizationAdded;

                model.BeginCompoundAction -= OnBeginCompoundAction;
                model.EndCompoundAction -= OnEndCompoundAction;
            }
        }

        /// <summary>
        /// Handles end event of a compound undo action, pushess this event to the outside accessable object model.
        /// </summary>
        /// <param name="sender">Sending instance of the event.</param>
        /// <param name="e">Event argument object, not used.</param>
        void OnEndCompoundAction(object sender, EventArgs e)
        {
            // EndCompoundModification also resumes view updates and restores the cursor, so each
            // BeginCompoundAction from the model must be matched by one end event.
            EndCompoundModification();
        }

        /// <summary>
        /// Handles start event of a compound undo action, pushess this event to the outside accessable object model.
        /// </summary>
        /// <param name="sender">Sending instance of the event.</param>
        /// <param name="e">Event argument object, not used.</param>
        void OnBeginCompoundAction(object sender, EventArgs e)
        {
            BeginCompoundModifcation();
        }

        /// <summary>
        /// If the key already exists and its node holds only base texts, each non-empty incoming
        /// text is assigned at its language index and a ClearEmptyNodeAction follows, all as one
        /// compound step. If the node has explicit texts, a duplicate error is thrown. An unknown
        /// key is inserted as a new node. Example: incoming texts for three languages with index 1
        /// empty give assignments at index 0 and 2, then the clear action.
        /// </summary>
        void OnLocalizationAdded(object sender, StyleLanguageLocalizationAddedEventArgs e)
        {
            StyleControlLocalizationNode existingNode = LocalizationModel.FindNodeByKey(e.Key);
            if (existingNode != null)
            {
                if (!existingNode.ContainsBaseOnlyTexts())
                {
                    throw new InvalidOperationException(string.Format(
                        Strings.DuplicateTexts, e.Key));
                }
                CompoundModification(delegate
                {
                    //complete empty nodes just have to be overwritten
                    for (int i = 0; i < e.LanguageTexts.Length; i++)
                    {
                        if (!e.LanguageTexts[i].Empty)
                        {
                            PerformUndoAction(new AssignLocalizationTextAction(this, e.Key, i, e.LanguageTexts[i].Text));
                        }
                    }
                    PerformUndoAction(new ClearEmptyNodeAction(this, e.LanguageTexts));
                });
            }
            else
            {
                PerformUndoAction(new InsertLocalizationAction(this, e.Key, e.LanguageTexts, true));
            }
        }

        void OnLocalizationModified(object sender, StyleLanguageLocalizationModifiedEventArgs e)
        {
            // A single text edit becomes one assignment addressed by key and language index.
            PerformUndoAction(new AssignLocalizationTextAction(this, e.Key, e.LanguageIndex, e.NewLocalization));
        }

        /// <summary>
        /// Expects the old key to exist in the model. If the old node has base texts, an insertion
        /// of those base entries under the old key is prepared and run last, after the rename, so
        /// the old key keeps its base entry. If the new key already exists with only base texts,
        /// the old node is removed and its non-empty texts are assigned to the new key. Otherwise a
        /// plain key rename is performed. A new key that already has explicit texts raises a
        /// duplicate error.
        /// </summary>
        void OnKeyModified(object sender, StyleLanguageKeyModifiedEventArgs e)
        {
            CompoundModification(delegate
            {
                IUndoableAction undoInsertBaseEntries = null;
                StyleControlLocalizationNode nodeToRename = LocalizationModel.FindNodeByKey(e.OldKey);
                if (nodeToRename.ContainsBaseTexts())
                {
                    // Each entry keeps only the base part: the base text plus string.Empty or null
                    // depending on BaseEmpty.
                    List<LocalizationTextEntry> baseEntries = new List<LocalizationTextEntry>();
                    foreach (LocalizationTextEntry textEntry in nodeToRename.LocalizationTexts)
                    {
                        baseEntries.Add(new LocalizationTextEntry(
                            textEntry.BaseEmpty ? string.Empty : null,
                            textEntry.BaseText));
                    }
                    // Built now while the old node is intact, but performed only after the old key
                    // has been renamed or removed.
                    undoInsertBaseEntries = new InsertLocalizationAction(
                        this, e.OldKey, baseEntries.ToArray(), false);
                }
                StyleControlLocalizationNode existingNode = LocalizationModel.FindNodeByKey(e.NewKey);
                if (existingNode != null)
                {
                    //collission of the names
                    if (!existingNode.ContainsBaseOnlyTexts())
                    {
                        throw new InvalidOperationException(string.Format(
                            Strings.DuplicateTexts, e.NewKey));
                    }
                    //replace the node deleting it and then add the previous object
                    PerformUndoAction(new RemoveLocalizationAction(this, e.OldKey));
                    // The position in LocalizationTexts is used as the language index for the new
                    // key.
                    int languageIndex = 0;
                    foreach (LocalizationTextEntry textEntry in nodeToRename.LocalizationTexts)
                    {
                        if (!textEntry.Empty)
                        {
                            PerformUndoAction(new AssignLocalizationTextAction(this,
                                e.NewKey, languageIndex, textEntry.Text));
                        }
                        languageIndex++;
                    }
                }
                else
                {
                    PerformUndoAction(new AssignLocalizationKeyAction(this, e.NewKey, e.OldKey));
                }
                // Run last so the old key slot is free again when the base entries are inserted.
                if (undoInsertBaseEntries != null)
                {
                    PerformUndoAction(undoInsertBaseEntries);
                }
            });
        }

        /// <summary>
        /// Returns whatever the parent returns; PasteFromClipboard reads this result as the
        /// inserted key.
        /// </summary>
        private object PerformUndoAction(IUndoableAction action)
        {
            return _parent.PerformUndoAction(action);
        }

        #endregion

        #region IStyleModelDisplayControl Members

        /// <summary>
        /// Gets the parent control of this control.
        /// </summary>
        public StyleControl ParentControl
        {
            get { return _parent; }
        }

        /// <summary>
        /// Set the given <see cref="StyleModel"/>
        /// </summary>
        /// <param name="model">The <see cref="StyleModel"/></param>
        public void SetModel(StyleModel model)
        {
            // Order: suspend the view, save the selection of the outgoing model, switch models,
            // update the hint, replace the localization model, then load and restore. A fresh
            // StyleControlLocalizationModel is created even for a null model, so the view's model
            // is always of that type. EndUpdate runs in finally.
            try
            {
                _ttv.BeginUpdate();
                if (_dataModel != null)
                {
                    // Must run before _dataModel is replaced, because it reads the outgoing
                    // model's file path and the current view selection.
                    StoreSelectedNodes();
                }
                _dataModel = model;
                AdjustBaseResolutionHintVisibility();
                DetachFromModel(_ttv.Model as StyleControlLocalizationModel);
                
                StyleControlLocalizationModel newStyleModel = new StyleControlLocalizationModel();
                _ttv.Model = newStyleModel;

                AttachToModel(newStyleModel);
                if (_dataModel != null)
                {
                    LocalizationModel.Load(_dataModel);
                    TryRestoreSelectedNodes();
                }
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// The cast holds because SetModel only ever assigns a StyleControlLocalizationModel.
        /// </summary>
        internal StyleControlLocalizationModel LocalizationModel
        {
            get { return (StyleControlLocalizationModel)_ttv.Model; }
        }

        /// <summary>
        /// The keys are copied into a new list, so later changes to the caller's sequence do not
        /// affect the delayed selection.
        /// </summary>
        internal void SelectNodesByKeys(IEnumerable<string> keysToSelect)
        {
            //delay selection to be performed in the primary thread
            APEnvironment.Engine.InvokeInPrimaryThread(
                new DelayedSelectionDelegate(DelayedSelectNodes),
                new object[] { new List<string>(keysToSelect) }, true);
        }

        private delegate void DelayedSelectionDelegate(IEnumerable<string> keysToSelect);

        /// <summary>
        /// Replaces the whole selection; keys with no node or no view node are skipped.
        /// </summary>
        private void DelayedSelectNodes(IEnumerable<string> keysToSelect)
        {
            try
            {
                _ttv.BeginUpdate();
                _ttv.DeselectAll();
                foreach (string key in keysToSelect)
                {
                    StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(key);
                    if (node != null)
                    {
                        TreeTableViewNode ttvNode = _ttv.GetViewNode(node);
                        if (ttvNode != null)
                        {
                            ttvNode.Selected = true;
                        }
                    }
                }
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// The hint is visible only when a model is loaded and its data model reports a base
        /// resolution error; the layout is redone so the other controls adjust to the button
        /// showing or hiding.
        /// </summary>
        private void AdjustBaseResolutionHintVisibility()
        {
            if (_dataModel == null)
            {
                _baseResoutionFailedHint.Visible = false;
            }
            else
            {
                _baseResoutionFailedHint.Visible = _dataModel.DataModel.BaseResolutionError;
            }
            this.PerformLayout();
        }

        /// <summary>
        /// Returns false with node set to null when no cell is focused or the focused row is not a
        /// localization node; columnIndex always holds what the view reported.
        /// </summary>
        internal bool GetFocusedNode(out StyleControlLocalizationNode node, out int columnIndex)
        {
            TreeTableViewNode tttvNode = _ttv.GetFocusedNode(out columnIndex);
            if (tttvNode != null)
            {
                node = _ttv.GetModelNode(tttvNode) as StyleControlLocalizationNode;
                if (node != null)
                {
                    return true;
                }
            }
            node = null;
            return false;
        }

        /// <summary>
        /// Only records the request without touching the selection; it is applied in
        /// ExecuteOptionalDeferredActions.
        /// </summary>
        internal void FocusNodeByKey(string key, int focusedColumn)
        {
            _deferredFocus = new DeferredFocus(key, focusedColumn, false);
        }


        /// <summary>
        /// Only sets the flag; the sort happens in ExecuteOptionalDeferredActions.
        /// </summary>
        internal void TriggerResortModel()
        {
            _bResortModel = true;
        }

        /// <summary>
        /// Restores the selection and focus saved for the model's file path; a model without a path
        /// is skipped. Any exception is caught and ignored, leaving whatever selection was already
        /// applied.
        /// </summary>
        private void TryRestoreSelectedNodes()
        {
            try
            {
                _ttv.BeginUpdate();
                if (_dataModel.OptionalFilePath != null)
                {
                    IEnumerable<string> selectedNodes = EditorOptions.GetSelectedLocalizations(_dataModel.OptionalFilePath);
                    foreach (string key in selectedNodes)
                    {
                        StyleControlLocalizationNode node = LocalizationModel.FindNodeByKey(key);
                        if (node != null)
                        {
                            _ttv.GetViewNode(node).Selected = true;
                        }
                    }
                    FocusLocalization focusedLoc = EditorOptions.GetFocusedLocalization(_dataModel.OptionalFilePath);
                    if (focusedLoc != null)
                    {
                        // Focus is restored only if the key still exists, and it is deferred so it
                        // runs after the view update has ended.
                        if (LocalizationModel.FindNodeByKey(focusedLoc.Key) != null)
                        {
                            DelayFocusNode(new DeferredFocus(focusedLoc.Key, focusedLoc.ColumnIndex, false));
                        }
                    }
                }
            }
            catch { }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Saves the keys of the selected nodes and the focused key and column under the model's
        /// file path; when nothing is focused it stores a null key and column -1. Skipped when
        /// there is no file path.
        /// </summary>
        private void StoreSelectedNodes()
        {
            if (_dataModel.OptionalFilePath != null)
            {
                IEnumerable<string> selectedNodes = Fun.Map<StyleControlLocalizationNode, string>(
                    delegate(StyleControlLocalizationNode node) { return node.Key; }, SelectedLocalizationNodes);
                EditorOptions.SetSelectedLocalizations(_dataModel.OptionalFilePath, selectedNodes);
                int columnIndex;
                StyleControlLocalizationNode focusedNode;
                if (GetFocusedNode(out focusedNode, out columnIndex))
                {
                    EditorOptions.SetFocusedLocalization(_dataModel.OptionalFilePath, focusedNode.Key, columnIndex);
                }
                else
                {
                    EditorOptions.SetFocusedLocalization(_dataModel.OptionalFilePath, null, -1);
                }
            }
        }

        #endregion

        #region IStandardCommandManager

        /// <summary>
        /// Name of the clipboard format; paste accepts only data stored under this name as a byte
        /// array.
        /// </summary>
        private const string CLIPBOARD_DATA_KEY = "LocalizationEntries";

        /// <summary>
        /// Copy only needs a selection, so it stays enabled for read-only models; every other
        /// command is disabled when read-only. Column 0 holds the keys, so rename and remove
        /// language need a focused column of 1 or more (column 2 is the second language). Unknown
        /// commands return false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditCopy)
            {
                return SelectedLocalizationNodes.Count > 0;
            }
            if (_dataModel.ReadOnly)
            {
                return false;
            }
            if (commandGuid == Guids.EditDelete)
            {
                return CanDelete;
            }
            if (commandGuid == Guids.EditCut)
            {
                return SelectedLocalizationNodes.Count > 0 && CanDelete;
            }
            if (commandGuid == Guids.LocalizationAddLanguage)
            {
                return true;
            }
            if (commandGuid == Guids.LocalizationRenameLanguage || commandGuid == Guids.LocalizationRemoveLanguage)
            {
                return GetFocusedColumnIndex() > 0;
            }
            if (commandGuid == Guids.EditPaste)
            {
                IDataObject dataObj = Clipboard.GetDataObject();
                return dataObj != null 
                    && dataObj.GetDataPresent(CLIPBOARD_DATA_KEY)
                    && dataObj.GetData(CLIPBOARD_DATA_KEY) is byte[];
            }
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
            {
                DeleteSelection();
            }
            else if (commandGuid == Guids.LocalizationAddLanguage)
            {
                AddNewLanguage();
            }
            else if (commandGuid == Guids.LocalizationRemoveLanguage)
            {
                RemoveFocusedLanguage();
            }
            else if (commandGuid == Guids.LocalizationRenameLanguage)
            {
                RenameFocusedLanguage();
            }
            else if (commandGuid == Guids.EditCopy)
            {
                CopyToClipboard();
            }
            else if (commandGuid == Guids.EditPaste)
            {
                PasteFromClipboard();
            }
            else if (commandGuid == Guids.EditCut)
            {
                CutToClipboard();
            }
        }

        /// <summary>
        /// True when at least one selected node holds more than base texts; false for an empty
        /// selection or one made only of base-only nodes.
        /// </summary>
        private bool CanDelete
        {
            get
            {
                foreach (StyleControlLocalizationNode node in
                    SelectedLocalizationNodes)
                {
                    if (!node.ContainsBaseOnlyTexts())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Copies first so the clipboard holds the texts before they are deleted.
        /// </summary>
        private void CutToClipboard()
        {
            CopyToClipboard();
            DeleteSelection();
        }

        /// <summary>
        /// Deserializes the clipboard entries and, in one compound step, inserts each under a
        /// unique key. Each entry starts as an array of empty texts sized to the current language
        /// count and is filled for languages present locally; other languages are dropped. Example:
        /// local languages en, de and a clipboard entry with de and fr give [empty, de text], and
        /// fr is ignored. All inserted keys are then selected.
        /// </summary>
        private void PasteFromClipboard()
        {
            IDataObject dataObj = Clipboard.GetDataObject();
            byte[] clipBoardData = null;
            clipBoardData = dataObj != null ? dataObj.GetData(CLIPBOARD_DATA_KEY) as byte[] : null;
            if (clipBoardData != null)
            {
                ChunkedMemoryStream buffer = new ChunkedMemoryStream(clipBoardData);
                IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
                archiveReader.Initialize(buffer);
                ClipboardLocalizations clipLocs =
                    (ClipboardLocalizations)archiveReader.Load();
                CompoundModification(delegate()
                {
                    // Recorded first in the compound, before any insertion changes the set of
                    // nodes.
                    PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));

                    // Maps each language name to its zero-based position in GetAllLanguages;
                    // afterwards column equals the number of languages.
                    Dictionary<string, int> ex2Col = new Dictionary<string, int>();
                    int column = 0;
                    foreach (LocalizationLanguage language in _dataModel.DataModel.Localization.GetAllLanguages())
                    {
                        ex2Col.Add(language.Language, column);
                        column++;
                    }

                    LocalizationTextEntry[] emptyEntries = LocalizationTextEntry.CreateArrayOfEmptyEntries(column);
                    List<string> insertedObjects = new List<string>();

                    foreach (ClipboardLocalizationEntry clipLocType in clipLocs.Entries)
                    {
                        LocalizationTextEntry[] entriesToInsert = LocalizationTextEntry.CloneArray(emptyEntries);

                        foreach (KeyValuePair<string, string> pair in clipLocType.Language2Localizations)
                        {
                            int index;
                            if (ex2Col.TryGetValue(pair.Key, out index))
                            {
                                entriesToInsert[index] = new LocalizationTextEntry(pair.Value, null);
                            }
                        }

                        // A result that is null or not a string is not added to the selection
                        // list.
                        string insertedKey =
                            PerformUndoAction(new InsertLocalizationAction(this, UniquifyName(clipLocType.Key),
                                    entriesToInsert, false)) as string;
                        if (insertedKey != null)
                        {
                            insertedObjects.Add(insertedKey);
                        }
                    }
                    if (insertedObjects.Count > 0)
                    {
                        // The last inserted key is passed on separately from the full list of
                        // inserted keys.
                        PerformUndoAction(new LocalizationSelectExplicitNodesAction(this, insertedObjects, insertedObjects[insertedObjects.Count - 1]));
                    }
                });
            }
        }


        /// <summary>
        /// Gathers the keys of all top-level nodes under the sentinel and lets
        /// Utilities.UniquifyName derive a name not among them.
        /// </summary>
        private string UniquifyName(string keyToUniquify)
        {
            HashSet<string> existingKeys = new HashSet<string>();
            for (int childIndex = 0; childIndex < LocalizationModel.Sentinel.ChildCount; childIndex++)
			{
                StyleControlLocalizationNode node =
                    LocalizationModel.Sentinel.GetChild(childIndex) as StyleControlLocalizationNode;
                existingKeys.Add(node.Key);
            }
            return Utilities.UniquifyName(keyToUniquify, existingKeys);
        }

        /// <summary>
        /// For each selected node, stores the effective text of every language that has a non-empty
        /// entry, keyed by language name. The list is written with the binary archive writer in
        /// UTF-8, and the buffer is closed before its bytes are put on the clipboard.
        /// </summary>
        private void CopyToClipboard()
        {
            List<ClipboardLocalizationEntry> listOfEntries = new List<ClipboardLocalizationEntry>();
            foreach (StyleControlLocalizationNode node in SelectedLocalizationNodes)
            {
                Dictionary<string, string> localizationsForNode = new Dictionary<string, string>();
                foreach (LocalizationLanguage language in
                    _dataModel.DataModel.Localization.GetAllLanguages())
                {
                    LocalizationTextEntry entry = language.GetTextEntry(node.Key);
                    if (entry != null && !entry.CompletelyEmpty)
                    {
                        localizationsForNode.Add(language.Language, entry.EffectiveText);
                    }
                }
                listOfEntries.Add(new ClipboardLocalizationEntry(node.Key, localizationsForNode));
            }
            ChunkedMemoryStream buffer = new ChunkedMemoryStream();
            IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
            archiveWriter.Initialize(buffer, Encoding.UTF8);
            archiveWriter.Save(new ClipboardLocalizations(listOfEntries));
            buffer.Close();
            Clipboard.SetDataObject(new DataObject(CLIPBOARD_DATA_KEY, buffer.ToArray()));
        }

        /// <summary>
        /// The dialog receives the current name and all existing names. The dialog state is stored
        /// under a fixed Guid. The rename is done as adding the new language copied from the old
        /// one, then removing the old one, inside one compound step.
        /// </summary>
        private void RenameFocusedLanguage()
        {
            int columnFocused = GetFocusedColumnIndex();
            LocalizationLanguage langFocused = GetLanguageByColumnIndex(columnFocused);
            RenameLanguageDlg dlg = new RenameLanguageDlg(langFocused.Language, GetLanguageNames());
            Guid guidDialogState = new Guid("{19B2B804-AA3F-4DF7-AB54-5567960C5565}");
            DialogHelper.RestoreStateWithPosition(dlg, guidDialogState);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                DialogHelper.StoreState(dlg, guidDialogState);
                CompoundModification(delegate()
                {
                    // Created here but performed last, after its focused column has been moved to
                    // the renamed language.
                    LocalizationCaptureSelectionAndFocusUndoAction undoFocusState = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);
                    PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));
                    //the language can only be added, if the undo action is then actually being removed
                    //the column is still existing, otherwise all texts would be lost
                    PerformUndoAction(new AddLanguageAction(this, dlg.NewName, langFocused.Language));
                    PerformUndoAction(new RemoveLanguageAction(this, langFocused.Language));
                    // A focused column of -1 is left as it is; otherwise it becomes the new
                    // language's position plus one for the key column.
                    if (undoFocusState.FocusedColumn != -1)
                    {
                        undoFocusState.FocusedColumn = GetLanguageIndex(dlg.NewName) + 1;
                    }
                    PerformUndoAction(undoFocusState);
                });
            }
        }

        /// <summary>
        /// The focused column minus one selects the language. After removal, a saved focus column
        /// equal to the new column count would point past the last column and is moved left.
        /// Example: keys plus three languages, focus at column 3; after removal ColumnCount is 3,
        /// so focus moves to 2.
        /// </summary>
        private void RemoveFocusedLanguage()
        {
            int focusedColumn;
            StyleControlLocalizationNode node;
            GetFocusedNode(out node, out focusedColumn);
            CompoundModification(delegate()
            {
                LocalizationLanguage langFocused = GetLanguageByColumnIndex(focusedColumn);
                LocalizationCaptureSelectionAndFocusUndoAction undoFocusState = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);
                PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));
                PerformUndoAction(new RemoveLanguageAction(this, langFocused.Language));
                if (undoFocusState.FocusedColumn == LocalizationModel.ColumnCount)
                {
                    undoFocusState.FocusedColumn = undoFocusState.FocusedColumn - 1;
                }
                PerformUndoAction(undoFocusState);
            });

        }

        /// <summary>
        /// Adds the language chosen in the dialog, optionally copying texts from an existing
        /// language, and moves a saved focus to the new language's column.
        /// </summary>
        private void AddNewLanguage()
        {
            AddLanguageDlg dlg = new AddLanguageDlg(GetLanguageNames());
            Guid guidDialogState = new Guid("{68BCA39F-8428-453E-8833-AA173B10196E}");
            DialogHelper.RestoreStateWithPosition(dlg, guidDialogState);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                DialogHelper.StoreState(dlg, guidDialogState);
                CompoundModification(delegate()
                {
                    LocalizationCaptureSelectionAndFocusUndoAction undoFocusState = new LocalizationCaptureSelectionAndFocusUndoAction(this, false);
                    PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));
                    PerformUndoAction(new AddLanguageAction(this, dlg.NewLanguageName, dlg.OptionalCopyFromExisting));
                    if (undoFocusState.FocusedColumn != -1)
                    {
                        undoFocusState.FocusedColumn = GetLanguageIndex(dlg.NewLanguageName) + 1;
                    }
                    PerformUndoAction(undoFocusState);
                });
            }
        }

        /// <summary>
        /// Zero-based position in GetAllLanguages order; callers add one to get the view column.
        /// </summary>
        private int GetLanguageIndex(string language)
        {
            return Fun.FindFirstIdx(
                delegate(LocalizationLanguage lang) { return lang.Language == language; }, 
                _dataModel.DataModel.Localization.GetAllLanguages());
        }

        /// <summary>
        /// Column 1 maps to the first language because column 0 holds the keys.
        /// </summary>
        private LocalizationLanguage GetLanguageByColumnIndex(int columnIndex)
        {
            return Fun.Nth(columnIndex - 1, _dataModel.DataModel.Localization.GetAllLanguages());
        }

        /// <summary>
        /// Returns -1 when no localization node is focused.
        /// </summary>
        private int GetFocusedColumnIndex()
        {
            int columnIndex;
            StyleControlLocalizationNode node;
            if (GetFocusedNode(out node, out columnIndex))
            {
                return columnIndex;
            }
            return -1;
        }

        private IEnumerable<string> GetLanguageNames()
        {
            return Fun.Map(
                delegate(LocalizationLanguage lang) { return lang.Language; }, 
                _dataModel.DataModel.Localization.GetAllLanguages());
        }

        /// <summary>
        /// Base-only nodes are skipped. Nodes that also have base texts lose only their explicit
        /// texts; all other nodes are removed.
        /// </summary>
        private void DeleteSelection()
        {
            CompoundModification(delegate()
            {
                PerformUndoAction(new LocalizationCaptureSelectionAndFocusUndoAction(this, true));
                foreach (StyleControlLocalizationNode node in SelectedLocalizationNodes)
                {
                    if (!node.ContainsBaseOnlyTexts())
                    {
                        if (node.ContainsBaseTexts())
                        {
                            //sufficent to simply remove all explicit entries, because there is the base
                            PerformUndoAction(new RemoveExplicitTextsAction(this, node.Key));
                        }
                        else
                        {
                            //node is completely empty, remove it completely
                            PerformUndoAction(new RemoveLocalizationAction(this, node.Key));
                        }
                    }
                }
            });
        }

        #region IUpdateableControl Members

        public void BeginUpdate()
        {
            _ttv.BeginUpdate();
        }

        public void EndUpdate()
        {
            _ttv.EndUpdate();
        }

        /// <summary>
        /// Returns at once when nothing is pending. The resort runs before focus so the focus lands
        /// on the sorted position. _deferredFocus is cleared in finally even on failure, and the
        /// focus itself is posted to the primary thread so it runs after EndUpdate.
        /// </summary>
        public void ExecuteOptionalDeferredActions()
        {
            if (!_bResortModel && _deferredFocus == null)
            {
                return;
            }
            try
            {
                BeginUpdate();
                if (_bResortModel)
                {
                    LocalizationModel.SortModel();
                }
                if (_deferredFocus != null)
                {
                    DelayFocusNode(_deferredFocus);
                }
            }
            finally
            {
                _deferredFocus = null;
                EndUpdate();
            }
        }

        internal void RefreshNodeByKey(string key)
        {
            LocalizationModel.RefreshNodeByKey(key);
        }

        /// <summary>
        /// Refreshes the row, then schedules a focus that also makes this node the only selected
        /// one.
        /// </summary>
        internal void RefreshNodeByKeyAndFocus(string key, int columnIndex)
        {
            RefreshNodeByKey(key);
            _deferredFocus = new DeferredFocus(key, columnIndex, true);
        }

        #endregion

        #endregion

        /// <summary>
        /// Builds a new list on every call, so callers such as DeleteSelection iterate a snapshot
        /// while they change the model. Rows that are not localization nodes or whose key is empty
        /// are left out.
        /// </summary>
        internal ICollection<StyleControlLocalizationNode> SelectedLocalizationNodes
        {
            get
            {
                List<StyleControlLocalizationNode> nodes = new List<StyleControlLocalizationNode>();
                foreach (TreeTableViewNode selectedNode in _ttv.SelectedNodes)
                {
                    StyleControlLocalizationNode ltvNode = _ttv.GetModelNode(selectedNode) as StyleControlLocalizationNode;
                    if (ltvNode != null && ltvNode.Key != string.Empty)
                    {
                        nodes.Add(ltvNode);
                    }
                }
                return nodes;
            }
        }


        #region Undo/Redo support

        /// <summary>
        /// Undoes BeginCompoundModifcation in reverse order: parent compound action first, then
        /// view updates, then the cursor.
        /// </summary>
        private void EndCompoundModification()
        {
            _parent.EndCompoundAction();
            _ttv.EndUpdate();
            Cursor = Cursors.Default;
        }

        private void BeginCompoundModifcation()
        {
            Cursor = Cursors.WaitCursor;
            _ttv.BeginUpdate();
            _parent.BeginCompoundAction();
        }

        /// <summary>
        /// The finally block ends the compound step even when the callback throws, such as on a
        /// duplicate key, so the view is not left suspended.
        /// </summary>
        private void CompoundModification(VoidDelegate callback)
        {
            try
            {
                BeginCompoundModifcation();
                callback();
            }
            finally
            {
                EndCompoundModification();
            }
        }

        /// <summary>
        /// Posts the focus to the primary thread so it runs after this control's update, as
        /// DeferredFocus requires.
        /// </summary>
        private void DelayFocusNode(DeferredFocus focus)
        {
            APEnvironment.Engine.InvokeInPrimaryThread(
                new DelayedFocusDelegate(DelayedFocusNode), new object[] { focus }, true);
        }

        private delegate void DelayedFocusDelegate(DeferredFocus focus);

        private void DelayedFocusNode(DeferredFocus focus)
        {
            focus.Execute(this);
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Selection restore in the view is turned off; TryRestoreSelectedNodes and
        /// DelayedSelectNodes set the selection instead. Multi-select and immediate editing are on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StyleControlLocalization));
            this._ttv = new TreeTableView();
            this._baseResoutionFailedHint = new Button();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.AllowColumnReorder = false;
            this._ttv.AutoRestoreSelection = false;
            this._ttv.BackColor = SystemColors.Window;
            this._ttv.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.DoNotShrinkColumnsAutomatically = true;
            this._ttv.ForceFocusOnClick = false;
            this._ttv.GridLines = true;
            this._ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = true;
            this._ttv.Model = null;
            this._ttv.MultiSelect = true;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = false;
            this._ttv.ToggleOnDblClk = false;
            // 
            // _baseResoutionFailedHint
            // 
            resources.ApplyResources(this._baseResoutionFailedHint, "_baseResoutionFailedHint");
            this._baseResoutionFailedHint.BackColor = SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.BorderSize = 0;
            this._baseResoutionFailedHint.FlatAppearance.MouseDownBackColor = SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this._baseResoutionFailedHint.Name = "_baseResoutionFailedHint";
            this._baseResoutionFailedHint.UseVisualStyleBackColor = false;
            // 
            // StyleControlLocalization
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._ttv);
            this.Controls.Add(this._baseResoutionFailedHint);
            this.Name = "StyleControlLocalization";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
