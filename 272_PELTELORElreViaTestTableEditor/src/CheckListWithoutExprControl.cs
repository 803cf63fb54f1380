/*
 * Shows a list of checks in a TreeTableView whose model is a CheckListModel. The model is rebuilt
 * on each Reload, either from an ICheckList or from a list of CheckCellData, and Save writes it
 * back. Initialize must run once before Reload; it supplies the editor and the global-information
 * flag. That flag chooses between two paths for add, remove, paste and delete. In global mode each
 * change is an invariant action that is run with Redo and then registered with the editor's undo
 * manager; otherwise the model is changed directly and nothing reaches an undo stack. Copy, cut
 * and paste go through the clipboard under one format name, carrying either a single CheckCellData
 * or a CheckCellDataList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Liste zur Anzeige von <see cref="PELTELOR.ElreVia.TestTableObject.ICheck"/>-Objekten. Ohne expection-Anzeige. (TttExpectation-Step)
    /// </summary>
    internal partial class CheckListWithoutExprControl : UserControl
    {
        /// <summary>
        /// Set once by Initialize and null before it; global-mode handlers dereference it without a
        /// check.
        /// </summary>
        private TestTableEditor _editor;
        private bool _invariantMode;
        /// <summary>
        /// These three flags are only read when Reload builds a new CheckListModel, so changing
        /// InvariantMode or FailureMode after Reload takes effect at the next Reload.
        /// </summary>
        private bool _failureMode = true;
        private bool _isGlobalInfo;

        public CheckListWithoutExprControl()
        {
            InitializeComponent();

            //Damit es im Designer des MSVS ordentlich aussieht die ShortcutKeys erst hier setzen
            _tsmiCopy.ShortcutKeys = Keys.C | Keys.Control;
            _tsmiCut.ShortcutKeys = Keys.X | Keys.Control;
            _tsmiPaste.ShortcutKeys = Keys.V | Keys.Control;
            _tsmiDelete.ShortcutKeys = Keys.Delete;

            // Initialize clears this assignment again, so once it has run the menu appears only
            // through _ttvChecks_MouseUp.
            _ttvChecks.ContextMenuStrip = _contextMenu;
        }

        /// <summary>
        /// Read only when Reload creates the model.
        /// </summary>
        [Browsable(true)]
        public bool InvariantMode
        {
            get { return _invariantMode; }
            set { _invariantMode = value; }
        }

        [Browsable(true)]
        public bool FailureMode
        {
            get { return _failureMode; }
            set { _failureMode = value; }
        }
        
        /// <summary>
        /// Null until a Reload has set a CheckListModel. Save, the add/remove handlers and the
        /// paste paths use it without a null check.
        /// </summary>
        [Browsable(false)]
        internal CheckListModel Model
        {
            get { return _ttvChecks.Model as CheckListModel; }
        }

        /// <summary>
        /// Übertragene Information vor Reload() setzen\r\n
        /// Kann sein: Projekt-, POU- oder Test-Informationen
        /// </summary>
        internal void Initialize(TestTableEditor editor, bool bGlobalInformation)
        {
            // Initialize may run only once and needs a non-null editor; a second call or a null
            // argument fails the assertion.
            Trace.Assert(_editor == null && editor != null);
            _editor = editor;
            _isGlobalInfo = bGlobalInformation;
            // Right-click is handled fully in _ttvChecks_MouseUp, which picks the frame menu or
            // the local menu.
            _ttvChecks.ContextMenuStrip = null;
        }

        /// <summary>
        /// Reload hat in der Regel einen IClass-Child (Checks) als Argument. Er wird in den Controls dem Model zugewiesen. 
        /// </summary>
        internal void Reload(TestTableObject.ICheckList checks)
        {
            // A model is created even when checks is null, so Model stays non-null and only the
            // controls are disabled.
            EnableControls(checks != null);
            // Replaces the previous model, so edits made in it are not kept unless Save was called
            // first.
            _ttvChecks.Model = new CheckListModel(_editor, checks, _invariantMode, _failureMode, _isGlobalInfo);
        }

        /// <summary>
        /// Variante als Argument übergeben (wird beim Informationsdialog verwendet)
        /// </summary>
        internal void Reload(List<CheckCellData> dataList)
        {
            EnableControls(dataList != null);
            _ttvChecks.Model = new CheckListModel(_editor, dataList, _invariantMode, _failureMode, _isGlobalInfo);
        }

        /// <summary>
        /// Speichern der bisher vorgenommenen Änderungen in die Check-Liste. Die Änderungen werden in dem Argument übernommen
        /// </summary>
        internal void Save(TestTableObject.ICheckList checks)
        {
            // Depends on Model being set by an earlier Reload.
            Model.Save(checks);
        }

        /// <summary>
        /// Variante als Argument übergeben (wird beim Informationsdialog verwendet)
        /// </summary>
        internal void Save(List<CheckCellData> dataList)
        {
            Model.Save(dataList);
        }
        
        /// <summary>
        /// The context menu items are not touched here; their state is set in the MouseUp handler.
        /// </summary>
        private void EnableControls(bool bEnable)
        {
            _bAddCheck.Enabled = bEnable;
            _bRemoveCheck.Enabled = bEnable;
            _ttvChecks.Enabled = bEnable;
        }

        private void _bAddCheck_Click(object sender, EventArgs e)
        {
            // Redo performs the insertion at Model.Position, and AddAction records it so an undo
            // can reverse it.
            if (_isGlobalInfo)
            {
                //Undo-Knoten werden nur hier eingetragen! Alle anderen Verwendungen (ausserhalb des Baukastens) machen dieses Control nicht undoable
                var action = new AddInvariantAction(_editor, Model.Position, APEnvironment.CreateCheckValue()); 
                action.Redo();
                _editor.UndoManager.AddAction(action);
            }
            else
            {
                // Without global information the row is added straight to the model and cannot be
                // undone.
                Model.AddNodekWithoutObject();
            }
        }

        private void _bRemoveCheck_Click(object sender, EventArgs e)
        {
            if (_isGlobalInfo)
            {
                IUndoManager undo = _editor.UndoManager;
                // Each selected check gets its own RemoveInvariantAction with no compound action,
                // so each removal is a separate undo step.
                foreach (TreeTableViewNode node in _ttvChecks.SelectedNodes)
                {
                    CheckNode checkNode = _ttvChecks.GetModelNode(node) as CheckNode;
                    RemoveInvariantAction action = new RemoveInvariantAction(_editor, checkNode.Position);
                    action.Redo();
                    undo.AddAction(action);
                }
            }
            else //Alte Vorgehensweise für andere Aufrufer
            {
                // Indices are removed from highest to lowest so earlier removals do not shift the
                // rows still to go. With rows 1 and 3 selected, 3 goes first and then 1; in
                // ascending order, removing 1 would move the old row 3 to index 2.
                List<int> indices = new List<int>();
                foreach (TreeTableViewNode node in _ttvChecks.SelectedNodes)
                {
                    indices.Add(node.Index);
                }
                indices.Sort();
                indices.Reverse();
                foreach (int index in indices)
                {
                    Model.RemoveNode(index);
                }
            }
        }

        #region Copy/Paste/Cut/Delete

        internal bool CanCopy
        {
            // The control must hold focus and at least one row must be selected.
            get { return ContainsFocus && _ttvChecks.SelectedNodes.Count > 0; }
        }

        internal bool CanPaste
        {
            get
            {
                if (!ContainsFocus)
                    return false;
                // Pasting is only offered when the clipboard holds data under the check format
                // name; whether it is one check or a list is decided later in Paste.
                IDataObject iDataObj = Clipboard.GetDataObject();
                return iDataObj != null && iDataObj.GetDataPresent("PELTELOR.ElreVia.TestTable.CheckCellData");
            }
        }

        internal bool CanDelete
        {
            get { return ContainsFocus && _ttvChecks.SelectedNodes.Count > 0; }
        }

        /// <summary>
        /// Mehrere selektierte Elemente können kopiert werden. Es werden unterschiedliche DataObject-Objekte verwendet, je nachdem wie viele Elemente kopiert werden
        /// </summary>
        internal bool Copy()
        {
            // One selected row is stored as a single CheckCellData, several as a
            // CheckCellDataList, and zero returns false so Cut does not delete.
            SelectedTreeTableViewNodeCollection selNodes = _ttvChecks.SelectedNodes;
            if (selNodes.Count == 1)
            {
                CheckNode checkNode = _ttvChecks.GetModelNode(selNodes[0]) as CheckNode;
                // With the second argument true, the data stays on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(DataObjectHelper.FromArchivable("PELTELOR.ElreVia.TestTable.CheckCellData", checkNode.Data), true);
                return true;
            }
            else if (selNodes.Count > 1)
            {
                CheckCellDataList cellDataList = new CheckCellDataList();
                List<CheckCellData> catList = cellDataList.Items;
                foreach (TreeTableViewNode node in selNodes)
                {
                    CheckNode checkNode = _ttvChecks.GetModelNode(node) as CheckNode;
                    catList.Add(checkNode.Data);
                }
                Clipboard.SetDataObject(DataObjectHelper.FromArchivable("PELTELOR.ElreVia.TestTable.CheckCellData", cellDataList), true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Einzelne Checks (CheckCellData) und Listen von Checks (CheckCellDataList) können eingefügt werden 
        /// </summary>
        internal void Paste()
        {
            // Pasting stops when an editor exists but GetInstanceToModify returns null; without an
            // editor it continues.
            if (_editor != null && _editor.GetInstanceToModify() == null)
                return;
            IDataObject iDataObj = Clipboard.GetDataObject();
            if (iDataObj.GetDataPresent("PELTELOR.ElreVia.TestTable.CheckCellData"))
            {
                // Both shapes share one format name, so the runtime type of the archivable chooses
                // the branch.
                IArchivable iArchivable = DataObjectHelper.ToArchivable("PELTELOR.ElreVia.TestTable.CheckCellData", iDataObj);
                SelectedTreeTableViewNodeCollection selNodes = _ttvChecks.SelectedNodes;
                if (iArchivable is CheckCellData)
                {
                    CheckCellData checkData = iArchivable as CheckCellData;
                    if (_isGlobalInfo)
                    {
                        // The clipboard data is copied into a fresh check value, which the
                        // undoable action then owns.
                        PELTELOR.ElreVia.TestTableObject.ICheckValue checkValue = APEnvironment.CreateCheckValue();
                        checkValue.ApplyCellData(checkData);
                        // Nothing selected appends at Model.Position, one selected inserts at that
                        // check's position, and more than one selected pastes nothing.
                        if (selNodes.Count == 0) //Am Ende eines TreeViews
                        {
                            AddInvariantAction action = new AddInvariantAction(_editor, Model.Position, checkValue);
                            action.Redo();
                            _editor.UndoManager.AddAction(action);
                        }
                        else if(selNodes.Count == 1) //In eine Position direkt einfügen
                        {
                            CheckNode selCheckNode = _ttvChecks.GetModelNode(selNodes[0]) as CheckNode;
                            InsertInvariantAction action = new InsertInvariantAction(_editor, selCheckNode.Position, checkValue);
                            action.Redo();
                            _editor.UndoManager.AddAction(action);
                        }
                    }
                    else
                    {
                        if (selNodes.Count == 0)
                        {
                            // Without global information, no selection adds at the end of the
                            // model, and one selection inserts at that row's index.
                            Model.AddNode(0, checkData);
                        }
                        else if (selNodes.Count == 1)
                        {
                            Model.InsertNode(selNodes[0].Index, 0, checkData);
                        }
                    }
                }
                else if (iArchivable is CheckCellDataList)
                {
                    List<CheckCellData> checkDataList = (iArchivable as CheckCellDataList).Items;
                    if (_isGlobalInfo)
                    {
                        IUndoManager undo = _editor.UndoManager;
                        // Every add or insert in this block is grouped, so one undo reverses the
                        // whole pasted list. The group is also opened and closed when several rows
                        // are selected and nothing is pasted.
                        undo.BeginCompoundAction("Paste list of checks");
                        if (selNodes.Count == 0) //Am Ende eines TreeViews
                        {
                            foreach (CheckCellData cell in checkDataList)
                            {
                                PELTELOR.ElreVia.TestTableObject.ICheckValue checkValue = APEnvironment.CreateCheckValue();
                                checkValue.ApplyCellData(cell);
                                AddInvariantAction action = new AddInvariantAction(_editor, Model.Position, checkValue);
                                action.Redo();
                                _editor.UndoManager.AddAction(action);
                            }
                        }
                        else if (selNodes.Count == 1)
                        {
                            CheckNode node = _ttvChecks.GetModelNode(selNodes[0]) as CheckNode;
                            // pos is read once and passed unchanged to every InsertInvariantAction
                            // in the loop.
                            long pos = node.Position;
                            foreach (CheckCellData cell in checkDataList)
                            {
                                PELTELOR.ElreVia.TestTableObject.ICheckValue checkValue = APEnvironment.CreateCheckValue();
                                checkValue.ApplyCellData(cell);
                                InsertInvariantAction action = new InsertInvariantAction(_editor, pos, checkValue);
                                action.Redo();
                                _editor.UndoManager.AddAction(action);
                            }
                        }
                        undo.EndCompoundAction();
                    }
                    else
                    {
                        if (selNodes.Count == 0) //Am Ende eines TreeViews
                        {
                            foreach (CheckCellData cell in checkDataList)
                            {
                                Model.AddNode(0, cell);
                            }
                        }
                        else if (selNodes.Count == 1) //Hier wird in die Mitte eingefügt
                        {
                            // index advances after each insert so the items land in clipboard
                            // order. With row 2 selected and three items, they go to indices 2, 3
                            // and 4.
                            int index = selNodes[0].Index;
                            foreach (CheckCellData cell in checkDataList)
                            {
                                Model.InsertNode(index, 0, cell);
                                index++;
                            }
                        }
                    }
                }
            }
        }
        
        internal void Delete()
        {
            if (_editor != null && _editor.GetInstanceToModify() == null)
                return;
            // With no selection, Delete does nothing.
            SelectedTreeTableViewNodeCollection selNodes = _ttvChecks.SelectedNodes;
            if (selNodes.Count == 0)
                return;
            if (_isGlobalInfo)
            {
                IUndoManager undo = _editor.UndoManager;
                // One removal stays a plain undo entry; several are grouped so one undo restores
                // all of them.
                if (selNodes.Count > 1) //nur bei mehreren Nodes eine Einheit bilden wie in TestTableEditor.DeleteSelectedNodes()
                {
                    undo.BeginCompoundAction("Delete list of checks");
                }
                foreach (TreeTableViewNode node in selNodes)
                {
                    // The check's position comes from the model node, not the row index.
                    long pos = (_ttvChecks.GetModelNode(node) as CheckNode).Position;
                    RemoveInvariantAction action = new RemoveInvariantAction(_editor, pos);
                    action.Redo();
                    _editor.UndoManager.AddAction(action);
                }
                // The group is closed only if it was opened above.
                if (undo.InCompoundAction)
                {
                    undo.EndCompoundAction();
                }
            }
            else
            {
                // As with the remove button, indices are deleted in descending order so later
                // removals still point at the intended rows.
                int[] indexArr = new int[selNodes.Count];
                for (int n = 0; n < selNodes.Count; n++)
                {
                    indexArr[n] = selNodes[n].Index;
                }
                Array.Sort<int>(indexArr);
                Array.Reverse(indexArr);
                foreach (int index in indexArr)
                {
                    Model.RemoveNode(index);
                }
            }
        }

        #endregion

        #region Event-Handler

        private void _ttvChecks_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the right button opens a menu; global mode shows the frame's menu at the click
            // point with Guid.Empty and null arguments.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (_isGlobalInfo)
                {
                    APEnvironment.Engine.Frame.DisplayContextMenu(
                        Guid.Empty, 
                        null, 
                        null, 
                        _ttvChecks, 
                        new System.Drawing.Point(e.X, e.Y));
                }
                else
                {
                    // The item states are refreshed just before showing, since clipboard contents
                    // and selection may have changed. Cut needs both CanCopy and CanDelete, which
                    // test the same condition.
                    _tsmiCopy.Enabled = CanCopy;
                    _tsmiPaste.Enabled = CanPaste;
                    _tsmiDelete.Enabled = CanDelete;
                    _tsmiCut.Enabled = CanCopy && CanDelete;
                    _contextMenu.Show(_ttvChecks, new System.Drawing.Point(e.X, e.Y));
                }
            }
        }

        private void _tsmiCopy_Click(object sender, System.EventArgs e)
        {
            Copy();
        }

        private void _tsmiCut_Click(object sender, System.EventArgs e)
        {
            // Rows are deleted only when Copy has put them on the clipboard, so Cut with no
            // selection has no effect.
            if (Copy())
            {
                Delete();
            }
        }

        private void _tsmiPaste_Click(object sender, System.EventArgs e)
        {
            Paste();
        }

        private void _tsmiDelete_Click(object sender, System.EventArgs e)
        {
            Delete();
        }

        #endregion
    }
}
