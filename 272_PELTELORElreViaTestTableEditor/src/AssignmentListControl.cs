/*
 * Shows an assignment list in a tree-table view backed by an AssignmentListModel, with buttons to
 * add and remove rows and an Edit menu for copy, cut, paste and delete through the clipboard.
 * Initialize must run once before Reload, which builds a fresh model from the given list; Save
 * writes the model back into a list. In global-information mode every change goes through an
 * editor action that is applied with Redo and then registered with the editor's undo manager.
 * Otherwise the model is edited directly and nothing is recorded for undo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal partial class AssignmentListControl : UserControl
    {
        /// <summary>
        /// Clipboard format used by Copy, Paste and CanPaste; it holds either one InputCellData or
        /// an InputCellDataList.
        /// </summary>
        const string InputCellDataFormat = "PELTELOR.ElreVia.TestTable.InputCellData";

        /// <summary>
        /// Shortcut keys are set on the menu items, and the menu starts attached to the view;
        /// Initialize later detaches it.
        /// </summary>
        public AssignmentListControl()
        {
            InitializeComponent();
            _tsmiCopy.ShortcutKeys = Keys.Control | Keys.C;
            _tsmiCut.ShortcutKeys = Keys.Control | Keys.X;
            _tsmiPaste.ShortcutKeys = Keys.Control | Keys.V;
            _tsmiDelete.ShortcutKeys = Keys.Delete;
            _ttvInputs.ContextMenuStrip = _contextMenu;
        }

        #region Init methods
        TestTableEditor _editor;
        bool _isGlobalInfo;

        internal void Initialize(TestTableEditor editor, bool bGlobalInformation)
        {
            // Initialize may run only once and needs a non-null editor; a second call fails this
            // assertion.
            System.Diagnostics.Trace.Assert(_editor == null && editor != null);
            _editor = editor;
            _isGlobalInfo = bGlobalInformation;
            // With the menu detached, a right-click shows a menu only through _ttvInputs_MouseUp,
            // which first refreshes each item's enabled state.
            _ttvInputs.ContextMenuStrip = null;
        }

        internal void Reload(IAssignmentList assigns)
        {
            // A null list disables both buttons and the view, but a model is still built from it.
            EnableControls(assigns != null);
            _ttvInputs.Model = new AssignmentListModel(_editor, assigns, _isGlobalInfo);
        }

        internal void Save(IAssignmentList assigns)
        {
            // Depends on Reload having set an AssignmentListModel, since Model is null until then.
            Model.Save(assigns);
        }

        void EnableControls(bool bEnable)
        {
            _bAddNewInput.Enabled = bEnable;
            _bRemoveInput.Enabled = bEnable;
            _ttvInputs.Enabled = bEnable;
        }

        [System.ComponentModel.Browsable(false)]
        internal AssignmentListModel Model
        {
            // The as-cast yields null when the view holds no model or a model of another type.
            get { return _ttvInputs.Model as AssignmentListModel; }
        }
        #endregion Init methods

        #region InputList button handlers

        void _bAddNewInput_Click(object sender, EventArgs e)
        {
            if (_isGlobalInfo)
            {
                IAssignment item = APEnvironment.CreateAssignment();
                // The new assignment goes at the model's Position; Redo applies it at once, and
                // AddAction only records it for undo.
                AddInitOrForceAction action = new AddInitOrForceAction(_editor, Model.Position, item);
                action.Redo();
                _editor.UndoManager.AddAction(action);
            }
            else
            {
                // Adds an empty row straight to the model, with no undo record.
                Model.AddNodeWithoutObject();
            }
        }

        void _bRemoveInput_Click(object sender, EventArgs e)
        {
            if (_isGlobalInfo)
            {
                // Building a new compound action seems to much effort, because the user 
                // can (de)select rows and remove is a quite simple action.
                IUndoManager undo = _editor.UndoManager;

                foreach (TreeTableViewNode node in _ttvInputs.SelectedNodes)
                {
                    AssignmentNode item = _ttvInputs.GetModelNode(node) as AssignmentNode;
                    // Each row's Position is read when its turn comes in the loop, and each
                    // removal is a separate undo step.
                    RemoveInitOrForceAction action = new RemoveInitOrForceAction(_editor, item.Position);
                    action.Redo();
                    undo.AddAction(action);
                }
            }
            else
            {
                List<int> idx = new List<int>();
                foreach (TreeTableViewNode node in _ttvInputs.SelectedNodes)
                {
                    idx.Add(node.Index);
                }
                // Indices are removed highest first so earlier removals do not shift rows still
                // waiting; with rows 1 and 3 selected, 3 goes before 1, whereas ascending order
                // would remove 1 and then hit the row that was at 4.
                idx.Sort();
                idx.Reverse();
                foreach (int id in idx)
                {
                    Model.RemoveNode(id);
                }
            }
        }

        #endregion InputList button handlers

        #region Edit Menu

        internal bool CanCopy
        {
            // True only while focus is inside this control and at least one row is selected.
            get { return ContainsFocus && _ttvInputs.SelectedNodes.Count > 0; }
        }

        internal bool CanPaste
        {
            get
            {
                if (!ContainsFocus)
                    return false;

                IDataObject dataObj = Clipboard.GetDataObject();
                // Checks only that data in this format is on the clipboard, not whether it is a
                // single item or a list.
                return dataObj != null && dataObj.GetDataPresent(InputCellDataFormat);
            }
        }

        internal bool CanDelete { get { return ContainsFocus && _ttvInputs.SelectedNodes.Count > 0; } }

        /// <summary>
        /// One selected row is copied as a single InputCellData, several as an InputCellDataList;
        /// the false result when nothing is selected lets Cut skip its delete.
        /// </summary>
        internal bool Copy()
        {
            SelectedTreeTableViewNodeCollection selNodes = _ttvInputs.SelectedNodes;

            if (selNodes.Count == 1)
            {
                AssignmentNode inputNode = _ttvInputs.GetModelNode(selNodes[0]) as AssignmentNode;
                // The true argument keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(DataObjectHelper.FromArchivable(InputCellDataFormat, inputNode.Data), true);
                return true;
            }

            if (selNodes.Count > 1)
            {
                InputCellDataList obj = new InputCellDataList();
                List<InputCellData> items = obj.Items;
                foreach (TreeTableViewNode node in selNodes)
                {
                    AssignmentNode inputNode = _ttvInputs.GetModelNode(node) as AssignmentNode;
                    items.Add(inputNode.Data);
                }
                Clipboard.SetDataObject(DataObjectHelper.FromArchivable(InputCellDataFormat, obj), true);
                return true;
            }

            return false;
        }

        internal void Paste()
        {
            // Without an instance to modify the paste does nothing; the check is skipped when no
            // editor is set.
            if (_editor != null && _editor.GetInstanceToModify() == null)
                return;

            IDataObject dataObj = Clipboard.GetDataObject();
            if (dataObj.GetDataPresent(InputCellDataFormat))
            {
                IArchivable item = DataObjectHelper.ToArchivable(InputCellDataFormat, dataObj);
                SelectedTreeTableViewNodeCollection selNodes = _ttvInputs.SelectedNodes;

                // The branches depend on the item type, then the mode, then the selection: no
                // selected row appends, one selected row inserts there, and two or more paste
                // nothing.
                if (item is InputCellData)
                {
                    InputCellData inputData = item as InputCellData;
                    if (_isGlobalInfo)
                    {
                        // A new assignment is created and filled from the copied cell data instead
                        // of reusing the clipboard object.
                        IAssignment iInput = APEnvironment.CreateAssignment();
                        iInput.ApplyCellData(inputData);

                        if (selNodes.Count == 0)
                        {
                            AddInitOrForceAction action = new AddInitOrForceAction(_editor, Model.Position, iInput);
                            action.Redo();
                            _editor.UndoManager.AddAction(action);
                            return;
                        }
                        else if (selNodes.Count == 1)
                        {
                            AssignmentNode node = _ttvInputs.GetModelNode(selNodes[0]) as AssignmentNode;
                            InsertInitOrForceAction action = new InsertInitOrForceAction(_editor, node.Position, iInput);
                            action.Redo();
                            _editor.UndoManager.AddAction(action);
                            return;
                        }
                    }
                    else
                    {
                        if (selNodes.Count == 0)
                        {
                            Model.AddNode(0, inputData);
                            return;
                        }
                        else if (selNodes.Count == 1)
                        {
                            // Inserts at the selected row's index in the view.
                            Model.InsertNode(selNodes[0].Index, 0, inputData);
                            return;
                        }
                    }
                }
                else if (item is InputCellDataList)
                {
                    List<InputCellData> inputDataList = (item as InputCellDataList).Items;

                    if (_isGlobalInfo)
                    {
                        IUndoManager undo = _editor.UndoManager;
                        // Grouping the adds into one compound action lets a single undo remove the
                        // whole pasted list.
                        undo.BeginCompoundAction("Paste list of assignments");

                        if (selNodes.Count == 0)
                        {
                            foreach (InputCellData inputData in inputDataList)
                            {
                                IAssignment iInput = APEnvironment.CreateAssignment();
                                iInput.ApplyCellData(inputData);

                                AddInitOrForceAction action = new AddInitOrForceAction(_editor, Model.Position, iInput);
                                action.Redo();
                                _editor.UndoManager.AddAction(action);
                            }
                        }
                        else if (selNodes.Count == 1)
                        {
                            // The target position is read once, before any insert, and every
                            // insert reuses it.
                            long position = (_ttvInputs.GetModelNode(selNodes[0]) as AssignmentNode).Position;
                            foreach (InputCellData inputData in inputDataList)
                            {
                                IAssignment iInput = APEnvironment.CreateAssignment();
                                iInput.ApplyCellData(inputData);

                                InsertInitOrForceAction action = new InsertInitOrForceAction(_editor, position, iInput);
                                action.Redo();
                                _editor.UndoManager.AddAction(action);
                            }
                        }

                        // Runs even when no branch added anything, so Begin and End stay paired.
                        undo.EndCompoundAction();
                        return;
                    }
                    else
                    {
                        if (selNodes.Count == 0)
                        {
                            foreach (InputCellData inputData in inputDataList)
                            {
                                Model.AddNode(0, inputData);
                            }
                            return;
                        }
                        else if (selNodes.Count == 1)
                        {
                            int index = selNodes[0].Index;

                            foreach (InputCellData inputData in inputDataList)
                            {
                                // The index grows after each insert so the list keeps its order;
                                // with row 2 selected and items A and B, A goes to 2 and B to 3.
                                Model.InsertNode(index++, 0, inputData);
                            }
                            return;
                        }
                    }
                }
            }
        }

        internal void Delete()
        {
            if (_editor != null && _editor.GetInstanceToModify() == null)
                return;

            SelectedTreeTableViewNodeCollection selNodes = _ttvInputs.SelectedNodes;
            if (selNodes.Count == 0)
                return;

            if (_isGlobalInfo)
            {
                IUndoManager undo = _editor.UndoManager;

                // A compound action is opened only for several rows; a single deletion stays a
                // plain undo step.
                if (selNodes.Count > 1)
                    undo.BeginCompoundAction("Delete list of assignments");

                foreach (TreeTableViewNode node in selNodes)
                {
                    long position = (_ttvInputs.GetModelNode(node) as AssignmentNode).Position;
                    RemoveInitOrForceAction action = new RemoveInitOrForceAction(_editor, position);
                    action.Redo();
                    _editor.UndoManager.AddAction(action);
                }

                // Closes the compound action only if one was opened above.
                if (undo.InCompoundAction)
                    undo.EndCompoundAction();
            }
            else
            {
                int[] idx = new int[selNodes.Count];

                for (int i = 0; i < selNodes.Count; ++i)
                {
                    idx[i] = selNodes[i].Index;
                }

                // Sorted and then reversed so removals run from the highest index down and do not
                // shift rows still to be removed.
                Array.Sort(idx);
                Array.Reverse(idx);

                foreach (int id in idx)
                {
                    Model.RemoveNode(id);
                }
            }
        }

        #endregion Edit Menu

        #region Event handlers

        void _ttvInputs_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // In global mode the host frame's menu is shown instead of this control's menu.
                if (_isGlobalInfo)
                {
                    APEnvironment.Engine.Frame.DisplayContextMenu(System.Guid.Empty, null, null,
                        _ttvInputs, new Point(e.X, e.Y));
                }
                else
                {
                    // Enabled states are refreshed on each right-click; Cut uses CanDelete because
                    // it removes the rows it copies.
                    _tsmiCopy.Enabled = CanCopy;
                    _tsmiPaste.Enabled = CanPaste;
                    _tsmiDelete.Enabled = CanDelete;
                    _tsmiCut.Enabled = CanDelete;
                    _contextMenu.Show(_ttvInputs, new Point(e.X, e.Y));
                }
            }
        }

        private void _tsmiCopy_Click(object sender, EventArgs e)
        {
            this.Copy();
        }

        private void _tsmiCut_Click(object sender, EventArgs e)
        {
            // Delete runs only when Copy put something on the clipboard, so a cut with no
            // selection changes nothing.
            if (this.Copy())
                this.Delete();
        }

        private void _tsmiPaste_Click(object sender, EventArgs e)
        {
            this.Paste();
        }

        private void _tsmiDelete_Click(object sender, EventArgs e)
        {
            this.Delete();
        }

        #endregion
    }
}
