/*
 * Leaf row of a check list table: one check (variable, check type, value, upper value, precision,
 * failure mode) shown as columns. The column layout depends on the model's InvariantMode.
 * Invariant mode has five columns without an upper value, while normal mode has six. Combo columns
 * hold list indices rather than stored values, which the check type and failure mode helpers
 * convert in both directions. Edits to a global-info model go through an undoable
 * UpdateInvariantAction on a cloned copy. Other edits change the data in place and raise the
 * model's changed event.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Node for table model.
    /// </summary>
    internal class CheckNode : ITreeTableNode
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CheckNode(CheckListModel model, long nPosition, CheckCellData data)
        {
            // The model supplies the column mode, the editor and the global-info flag. The
            // position identifies this check when an update action is created.
            _model = model;
            _position = nPosition;
            _data = data;
        }

        /// <summary>
        /// The data for a node.
        /// </summary>
        public CheckCellData Data
        {
            get { return _data; }
            set
            {
                // A null assignment is ignored, so _data keeps its last non-null value.
                if (value != null)
                    _data = value;
            }
        }

        public long Position
        {
            get { return _position; }
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Checks are always leaves: no children, no parent, and the child operations throw
        /// InvalidOperationException.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new System.InvalidOperationException();
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// UUT checks can only be edited in column 0. Other checks are editable in every column in
        /// invariant mode. In normal mode the per-column rules below apply.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            // UUT nodes are editable using TreeTableView
            if (_data.CheckType == CheckType.Uut)
                return nColumnIndex == 0;
            if (_model.InvariantMode)
            {
                return true;
            }
            else
            {
                switch (nColumnIndex)
                {
                    case 0: return true;
                    case 1: return true;
                    // Ramp checks have no single value, so column 2 is read-only for them,
                    // matching the empty string GetValue returns.
                    case 2: return !(_data.CheckType== CheckType.Ramp);
                    // Only Range checks have an upper bound in column 3.
                    case 3: return _data.CheckType== CheckType.Range;
                    case 4: return true;
                    case 5: return true;
                    default: throw new System.InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Maps a column to display data. The same column index means different fields per mode:
        /// for example column 3 is Precision in invariant mode but UpperValue in normal mode, where
        /// it shows text only for Range checks. Null strings are shown as empty strings.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (_model.InvariantMode)
            {
                switch (nColumnIndex)
                {
                    case 0: return _data.Variable ?? "";
                    // The check type is returned as an index into the invariant type list, which
                    // the combo box editor selects by index.
                    case 1: return TableView.CheckTypeHelper.InvariantTypes.GetIndex(_data);
                    case 2: return _data.CheckType != CheckType.Ramp ? _data.Value ?? "" : "";
                    case 3: return _data.Precision ?? "";
                    // The failure mode is shown as an index into the short failure-mode list, not
                    // as its stored value.
                    case 4: return TableView.FailureModeHelper.Short.GetIndex(_data.FailureMode);
                    default: throw new System.InvalidOperationException();
                }
            }
            else
            {
                switch (nColumnIndex)
                {
                    case 0: return _data.Variable ?? "";
                    case 1: return TableView.CheckTypeHelper.AllTypes.GetIndex(_data);
                    case 2: return _data.CheckType != CheckType.Ramp ? _data.Value ?? "" : "";
                    case 3: return _data.CheckType == CheckType.Range ? _data.UpperValue ?? "" : "";
                    case 4: return _data.Precision ?? "";
                    case 5: return TableView.FailureModeHelper.Short.GetIndex(_data.FailureMode);
                    default: throw new System.InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Writes an edited cell back using the same per-mode column layout as GetValue. Combo
        /// columns arrive as int indices and text columns as strings. An empty text stores null.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            var stValue = value as string;

            var editor = _model.Editor;
            // For a global-info model the edit goes to a clone, so the stored check stays
            // unchanged until the undo action applies it.
            var data = _model.IsGlobalInfo ? (CheckCellData) _data.Clone() : _data;
            if (_model.InvariantMode)
            {
                switch (nColumnIndex)
                {
                    case 0:
                        data.Variable = stValue;
                        break;
                    case 1:
                        // The check type helper turns the selected index back into the type fields
                        // on the data; the cast fails if value is not an int.
                        TableView.CheckTypeHelper.InvariantTypes.Save((int) value, data);
                        break;
                    case 2:
                        data.Value = string.IsNullOrEmpty(stValue) ? null : stValue;
                        break;
                    case 3:
                        data.Precision = string.IsNullOrEmpty(stValue) ? null : stValue;
                        break;
                    case 4:
                        // GetStorageValue converts the selected list index into the failure mode
                        // value that is stored.
                        data.FailureMode = TableView.FailureModeHelper.Short.GetStorageValue((int) value);
                        break;
                    default:
                        throw new System.InvalidOperationException();
                }
            }
            else
            {
                switch (nColumnIndex)
                {
                    case 0:
                        data.Variable = stValue;
                        break;
                    case 1:
                        TableView.CheckTypeHelper.AllTypes.Save((int) value, data);
                        break;
                    case 2:
                        data.Value = string.IsNullOrEmpty(stValue) ? null : stValue;
                        break;
                    case 3:
                        data.UpperValue = string.IsNullOrEmpty(stValue) ? null : stValue;
                        break;
                    case 4:
                        data.Precision = string.IsNullOrEmpty(stValue) ? null : stValue;
                        break;
                    case 5:
                        data.FailureMode = TableView.FailureModeHelper.Short.GetStorageValue((int) value);
                        break;
                    default:
                        throw new System.InvalidOperationException();
                }
            }
            // Global-info edits become an UpdateInvariantAction at this node's position, applied
            // and then recorded for undo. Other edits only notify listeners, passing this node's
            // index under the model's Sentinel.
            if (_model.IsGlobalInfo)
            {
                var action = new UpdateInvariantAction(editor, _position, data);
                action.Redo();
                editor.UndoManager.AddAction(action);
            }
            else
                _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
        }

        #endregion

        /// <summary>
        /// The owning model, shared by all checks in the list.
        /// </summary>
        private CheckListModel _model;
        private CheckCellData _data;
        /// <summary>
        /// Position given at construction; it is used to address the check in
        /// UpdateInvariantAction.
        /// </summary>
        private long _position;
    }
}
