/*
 * Represents one init or force assignment as a leaf row of a tree table, with a variable column
 * and a value column. Edits take one of two paths. In the global view the node edits a clone of
 * its data, then records an UpdateInitOrForceAction on the editor's undo stack, keyed by the
 * node's position. Otherwise it edits its data in place and raises the model's changed event for
 * its own row.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    // Class to display a global init or force assignment in the
    // global view of TestTableEditor.
    class AssignmentNode : ITreeTableNode
    {
        #region Fields

        /// <summary>
        /// Supplies the editor, the global-view flag and the sentinel used to find this node's row
        /// index.
        /// </summary>
        AssignmentListModel _model;        
        InputCellData _data;
        /// <summary>
        /// Fixed at construction; it identifies which entry to update when a global edit is
        /// recorded.
        /// </summary>
        long _position;

        #endregion

        #region Construction

        // Constructor
        public AssignmentNode( AssignmentListModel model, long nPosition, InputCellData data)
        {
            _model = model;
            _position = nPosition;
            _data = data;
        }
        #endregion

        #region properties

        // InputCellData
        public InputCellData Data 
        {
            get 
            {
                return _data; 
            }
            set
            {
                // Null assignments are ignored, so a node that starts with data keeps it.
                if (value != null)
                {
                    _data = value;
                }
            }
        }
        // position inside list
        public long Position
        {
            get { return _position; }
        }
        #endregion

        #region ITreeTableNode members
        /// <summary>
        /// The node is always a leaf, so callers must check HasChildren or ChildCount first;
        /// GetChild, GetIndex and SwapChildren throw.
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

        public bool IsEditable(int nColumnIndex)
        {
            // all cells editable
            return true;
        }
        public object GetValue(int nColumnIndex)
        {
            // get columns of _data
            switch (nColumnIndex)
            {
                case 0:
                    // A null field is shown as empty text rather than passed to the view as null.
                    return _data.Variable ?? "";

                case 1:
                    return _data.Value ?? "";

                default:
                    throw new System.InvalidOperationException();
            }
        }
        public void SetValue(int nColumnIndex, object value)
        {
            // save new value to _data
            string stCellValue = value as string;

            var editor = _model.Editor;
            // Cloning in the global view leaves _data untouched; the change reaches the object
            // only through the undo action.
            InputCellData data = _model.IsGlobalInfo ? (_data.Clone() as InputCellData) : _data;

            switch (nColumnIndex)
            {
                case 0:
                    data.Variable = stCellValue;
                    break;

                case 1:
                    data.Value = stCellValue;
                    break;

                // An unknown column throws before any field is written, so _data is not modified
                // on the in-place path.
                default:
                    throw new System.InvalidOperationException();
            }

            // create new undo-action
            // for init-/force-assignments on the global view
            if (_model.IsGlobalInfo)
            {
                var action = new UpdateInitOrForceAction(editor, _position, data);
                // the action must be redone, so that 
                // IObject::PostAssign() is called
                // for the new objects that we cloned
                // (here pasted anew)
                action.Redo();

                // add action to undo stack
                editor.UndoManager.AddAction(action);
            }
            else
            {
                // The event carries null as its first argument, followed by this node's index
                // under the sentinel and the node itself.
                _model.RaiseChanged(new TreeTableModelEventArgs(null,
                    _model.Sentinel.GetIndex(this), this));
            }
        }
        #endregion        
    }
}
