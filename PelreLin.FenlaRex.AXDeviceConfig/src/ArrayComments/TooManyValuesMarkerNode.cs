// Written for this build: 034's marker row of the array comments table (not shipped): it stands for the elements past
// the shown limit ("... N more"), has no children and can't be edited.
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    internal class TooManyValuesMarkerNode : ITreeTableNode
    {
        private readonly string _comment;

        public TooManyValuesMarkerNode(ITreeTableNode parent, int nMoreCount, string comment)
        {
            Parent = parent;
            MoreCount = nMoreCount;
            _comment = comment ?? string.Empty;
        }

        /// <summary>How many elements the row stands for.</summary>
        public int MoreCount { get; }

        public ITreeTableNode Parent { get; }

        public bool HasChildren => false;

        public int ChildCount => 0;

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("The marker row has no children.");
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ArrayCommentsNode.EXPRESSION_COLUMN:
                    return string.Format("... ({0})", MoreCount);
                case ArrayCommentsNode.DATATYPE_COLUMN:
                    return string.Empty;
                case ArrayCommentsNode.COMMENT_COLUMN:
                    return _comment;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("The marker row can't be edited.");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
