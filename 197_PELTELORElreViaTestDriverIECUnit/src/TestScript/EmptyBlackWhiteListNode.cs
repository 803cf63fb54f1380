/*
 * Supplies the blank last row of the list editor. It always shows an empty string and hands typed
 * text to the model as a new entry, while the row itself stays blank.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
    internal class EmptyBlackWhiteListNode : ITreeTableNode
    {
        private readonly BlackWhiteListModel _model;

        public EmptyBlackWhiteListNode(BlackWhiteListModel model)
        {
            _model = model;
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException();
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new InvalidOperationException();
        }

        public object GetValue(int nColumnIndex)
        {
            return "";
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
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                // Add ignores null or empty text and inserts the new row before this one, so this
                // node stays last. A non-string value makes the cast throw.
                _model.Add((string) value);
            }
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
