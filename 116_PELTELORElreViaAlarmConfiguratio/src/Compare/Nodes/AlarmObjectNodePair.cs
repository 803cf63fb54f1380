/*
 * Immutable pairing of a left and a right compare node, exposed through IDiffGenericNodePair.
 */
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    internal class AlarmObjectNodePair : IDiffGenericNodePair
    {
        private IDiffGenericNode _left;
        private IDiffGenericNode _right;
 
        /// <summary>
        /// Both nodes are stored as given and cannot be changed afterwards.
        /// </summary>
        internal AlarmObjectNodePair(IDiffGenericNode leftnode, IDiffGenericNode rightnode)
        {
            _left = leftnode;
            _right = rightnode;
        }
 
        #region IDiffGenericNodePair Members

        #region Implements IDiffGenericNodePair

        public IDiffGenericNode Left
        {
            get { return _left; }
        }

        public IDiffGenericNode Right
        {
            get { return _right; }
        }

        #endregion

        #endregion
    }
}
