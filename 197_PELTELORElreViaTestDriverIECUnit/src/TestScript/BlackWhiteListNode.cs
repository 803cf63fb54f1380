/*
 * Shows one existing entry as a childless row with a single column. Editing the row writes the new
 * text back into the model's list, and clearing it deletes both the list entry and the row.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
    internal class BlackWhiteListNode : ITreeTableNode
    {
        private string _stEntry;
        private readonly BlackWhiteListModel _model;

        public BlackWhiteListNode(string stEntry, BlackWhiteListModel model)
        {
            _stEntry = stEntry;
            _model = model;
        }
      
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // A row without children refuses every child lookup.
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new InvalidOperationException();
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return _stEntry;
            }

            throw new ArgumentException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            get { return null;}
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                // The model finds the list entry by the old text, so this call must run before
                // _stEntry is overwritten.
                _model.Update(_stEntry, (string)value);
                _stEntry = (string)value;
            }

            // A null or empty value removes the row. Any other result, including a call for
            // another column, raises a change event with this row's index.
            if (string.IsNullOrEmpty(_stEntry))
            {
                _model.Remove(this);
            }
            else
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
            }
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
