namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// This cell editor selects the target through a modal dialog instead of editing text inline.
    /// </summary>
    class TargetLibraryLabelTreeTableViewEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Member
        /// <summary>
        /// Accepts the current edit of the value of the cell.
        /// </summary>
        /// <param name="node">The node whose cell to edit.</param>
        /// <param name="control">The editing control.</param>
        /// <returns>
        /// The resulting value or <see cref="TreeTableView.IGNORE_VALUE"></see>
        /// to ignore the result.
        /// </returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return control.Tag;
        }

        /// <summary>
        /// Begins editing the value of the cell at the specified indices.
        /// </summary>
        /// <param name="node">The node whose cell to edit.</param>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <param name="cImmediate">The character to initialize the editing control
        /// with or '\0' to use the value of the cell.</param>
        /// <param name="bEditComplete">[out] Indicates whether the editing is complete,
        /// that is, the control cannot be used for further editing and needs not be
        /// hooked up for copying values.</param>
        /// <returns>
        /// The Control used for editing the value of the cell or null if the cell
        /// cannot be edited.
        /// </returns>
        /// <remarks>
        /// The control should use appropriate default values instead of the value
        /// of the cell value being equal to
        /// <see cref="TreeTableView.IGNORE_VALUE"></see> if more than one cell are
        /// selected.
        /// </remarks>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            object value;

            // Open a dialog to select the target.
            TargetLibraryLabelTreeTableViewEditorDialog dlg = new TargetLibraryLabelTreeTableViewEditorDialog();
            // Cancelling writes the current cell value back unchanged. For an ignored target that
            // value is the "$ignore$" marker, which SetValue maps back to null.
            if (dlg.ShowDialog(view) == DialogResult.OK)
            {
                value = dlg.Result;
            }
            else
            {
                value = node.CellValues[nColumnIndex];
            }

            // Create ghost control.
            TextBox ghostControl = new TextBox();
            // The dialog has already produced the value. A zero-size TextBox only carries it in
            // Tag to AcceptEdit, and bEditComplete tells the view not to keep using the control
            // for editing.
            ghostControl.Bounds = System.Drawing.Rectangle.Empty;
            ghostControl.Tag = value;

            // Done.
            bEditComplete = true;
            return ghostControl;
        }

        /// <summary>
        /// Indicates whether the node is allowed to be edited in one-click edit mode.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">The index of the column that is being edit-clicked.</param>
        /// <returns><c>true</c> if the node can be edited; <c>false</c> if it should be ignored.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Single-click editing is off, so the modal dialog does not open on a plain click. The
            // view opens editors on double-click instead.
            return false;
        }
        #endregion
    }
}
