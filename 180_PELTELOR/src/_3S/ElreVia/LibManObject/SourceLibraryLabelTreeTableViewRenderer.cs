namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Drawing;

    /// <summary>
    /// Renders a library using a <see cref="LabelTreeTableViewRenderer"/>.
    /// </summary>
    class SourceLibraryLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        // Resources
        private static string ENTER_NEW_MAPPING_HERE = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EnterNewMappingHere");

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceLibraryLabelTreeTableViewRenderer"></see> class.
        /// </summary>
        public SourceLibraryLabelTreeTableViewRenderer() : base(true)
        {
        }

        #region ITreeTableViewRenderer Member
        /// <summary>
        /// Converts the specified value to a string used to label the cell.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The string.</returns>
        protected override string ConvertToString(object value)
        {
            // A blank source marks the entry row, which shows a localized prompt instead of an
            // empty cell.
            if (value == null || (value is string && ((string)value).Length == 0))
                return ENTER_NEW_MAPPING_HERE;
            return value.ToString();
        }

        /// <summary>
        /// Gets the font style to renter the text of the cell.
        /// </summary>
        /// <param name="node">The node whose cell to render.</param>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <returns>
        /// The <see cref="FontStyle"></see> of the text.
        /// </returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // The value is read from the model node, so the italic style follows the same blank
            // test as the label. A row without a model node is also drawn in italics.
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            object value = modelNode != null ? modelNode.GetValue(nColumnIndex) : null;
            if (value == null || (value is string && ((string)value).Length == 0))
                return FontStyle.Italic;
            else
                return FontStyle.Regular;
        }
        #endregion
    }
}
