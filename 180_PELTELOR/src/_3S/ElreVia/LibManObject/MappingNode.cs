namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System;

    /// <summary>
    /// Maps the source library to the target library.
    /// </summary>
    class MappingNode : ITreeTableNode
    {
        private MappingModel _model;
        private string _stSource;
        private string _stTarget;

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingNode"></see> class.
        /// </summary>
        /// <param name="model">The parent model.</param>
        /// <param name="stSource">The source path.</param>
        /// <param name="stTarget">The target. May be null if the library should be ignored.</param>
        public MappingNode(MappingModel model, string stSource, string stTarget)
        {
            // The source must not be null, because the model and the comparer call Trim and Length
            // on it. The target may be null.
            if (model == null)
                throw new ArgumentNullException("model");
            if (stSource == null)
                throw new ArgumentNullException("stSource");

            _model = model;
            _stSource = stSource;
            _stTarget = stTarget;
        }

        #region Properties
        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>The source.</value>
        public string Source
        {
            get { return _stSource; }
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>The target.</value>
        public string Target
        {
            get { return _stTarget; }
        }
        #endregion

        #region ITreeTableNode Member
        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        /// <value>The number of child nodes.</value>
        public int ChildCount
        {
            // Mapping rows are flat: they have no children and no parent. GetChild therefore
            // always throws and GetIndex always returns -1.
            get { return 0; }
        }

        /// <summary>
        /// Gets the child node at the specified index.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns>The child node at the specified index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Gets the index of the specified child node or -1 if the specified
        /// node is not a child node of this node.
        /// </summary>
        /// <param name="node">The child node.</param>
        /// <returns>The index of the specified child node.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Gets the value of the cell identified by <paramref name="nColumnIndex"/>.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <returns>The value.</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                // Source
                case MappingModel.COLIDX_SOURCE:
                    return _stSource;

                case MappingModel.COLIDX_TARGET:
                    // A null target is shown as the marker "$ignore$". The target renderer turns
                    // the marker into the localized ignore text, and SetValue turns it back into
                    // null. All three places must use the same marker.
                    if (_stTarget == null)
                        return "$ignore$";
                    return _stTarget;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        /// <summary>
        /// Gets a value indicating whether this node may contain child nodes.
        /// This value should not change dynamically.
        /// </summary>
        /// <value><c>true</c> if this node may contain child nodes; otherwise, <c>false</c>.</value>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the value of the cell identified by
        /// <paramref name="nColumnIndex"/> is editable. This value should not
        /// change dynamically.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <returns>The value.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Both columns are editable, including on the blank entry row where a new source is
            // typed.
            return true;
        }

        /// <summary>
        /// Gets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Sets the value of the cell identified by <paramref name="nColumnIndex"/>
        /// to the specified <paramref name="value"/>.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <param name="value">The value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // Source
                case MappingModel.COLIDX_SOURCE:
                    // The node does not update its own fields. The model replaces it with a new
                    // node, so this instance is stale after the call.
                    _model.SetMappingSource(this, (string)value);
                    break;

                // Target
                case MappingModel.COLIDX_TARGET:
                    // Maps the display marker back to null, so an ignored library is stored with a
                    // null target.
                    if ((string)value == "$ignore$")
                    {
                        value = null;
                    }
                    _model.SetMappingTarget(this, (string)value);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Swaps the two children at the specified indices.
        /// </summary>
        /// <param name="nIndex1">The first index.</param>
        /// <param name="nIndex2">The second index.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
