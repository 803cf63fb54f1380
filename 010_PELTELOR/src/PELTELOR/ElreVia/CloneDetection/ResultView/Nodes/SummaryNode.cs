/*
 * Supplies the rows of the two-column summary table: each node holds a criterion text and a value
 * and reports them as column 0 and column 1. Nodes form a tree through AddChild, which creates the
 * child list on first use and sets the child's Parent. Every cell is read-only, and requests to
 * edit or reorder children are accepted but do nothing.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CloneDetection.ResultView.TableModel;

namespace PELTELOR.ElreVia.CloneDetection.ResultView.Nodes
{
    internal sealed class SummaryNode : ITreeTableNode
    {
        #region fields

        /// <summary>
        /// Column indexes read by GetValue; they match the two columns that SummaryTableModel adds,
        /// in the same order.
        /// </summary>
        internal const int COLIDX_CRITERION = 0;
        internal const int COLIDX_VALUE     = 1;

        private string _stCriterion;

        /// <summary>
        /// either a string if the summary node contains a criterion, or (in its role as child node) a value, i.e. an int.
        /// </summary>
        private object _value;
        /// <summary>
        /// Stays null until the first AddChild; ChildCount and GetChild treat null as having no
        /// children.
        /// </summary>
        private List<SummaryNode> _lstChildren;

        /// <summary>
        /// Model given at construction; GetIndex asks its Sentinel for an index.
        /// </summary>
        private SummaryTableModel _model;
        
        #endregion
        #region constructors

        internal SummaryNode(SummaryTableModel model, string stCriterion, object value)
        {
            this._model = model;
            this._stCriterion = stCriterion;
            this._value = value;
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates the list on first use, so a node never given a child keeps no list. Parent is
        /// only set here, because its setter is private. Adding the same child twice puts it in the
        /// list twice.
        /// </summary>
        internal void AddChild(SummaryNode child)
        {
            if (_lstChildren == null)
            {
                _lstChildren = new List<SummaryNode>();
            }
            _lstChildren.Add(child);
            child.Parent = this;
        }

        #endregion

        #region ITreeTableNode Members

        public ITreeTableNode Parent
        {
            get;
            private set;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (_lstChildren == null)
            {
                return null;
            }
            // An out-of-range index returns null instead of throwing; with two children, index 2
            // or -1 gives null.
            return (0 <= nIndex && nIndex < _lstChildren.Count) ? _lstChildren[nIndex] : null;
        }

        public bool HasChildren
        {
            get { return ChildCount != 0; }
        }

        public int ChildCount
        {
            get { return _lstChildren == null ? 0 : _lstChildren.Count; }
        }

        /// <summary>
        /// Every column is read-only, so SetValue below has nothing to store.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // do nothing
        }

        public int GetIndex(ITreeTableNode node)
        {
            return this._model.Sentinel.GetIndex(this);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return; // do nothing
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_CRITERION:
                    return _stCriterion;
                case COLIDX_VALUE:
                    return _value;
                default:
                    // Any column other than 0 or 1 shows the text "??".
                    return "??";
            }
        }

        #endregion
    }
}
