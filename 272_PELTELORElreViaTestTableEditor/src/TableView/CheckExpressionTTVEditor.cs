using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	/// <summary>
	/// Editor for a CheckCell.
	/// </summary>
	internal class CheckExpressionTTVEditor : ITreeTableViewEditor
    {
		#region Singleton
		/// <summary>
		/// Created lazily on first access; the check-then-assign is not locked, so this expects
		/// access from the UI thread only.
		/// </summary>
		private static CheckExpressionTTVEditor s_singleton;
        /// <summary>
        /// The only available instance.
        /// </summary>
        public static CheckExpressionTTVEditor Singleton
        {
            get
            {
                if (s_singleton == null) s_singleton = new CheckExpressionTTVEditor();
                return s_singleton;
            }
        }
		#endregion Singleton

		#region Implementation of ITreeTableViewEditor
		/// <summary>
        /// Creates the control for editing.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="nColumnIndex">Index of the column that should be edited.</param>
        /// <param name="cImmediate">The char that started the edit process or '\0' if the edit process was started by an explicit request of the user.</param>
        /// <param name="bEditComplete">Indicates wether edit process is done with that call to <c>BeginEdit</c> and <c>AcceptEdit</c> or more events/calls have to be processed for accomplishing this.</param>
        /// <returns>The Control to be used for editing.</returns>
        /// <exception cref="System.ArgumentNullException">node is null.</exception>
        /// <exception cref="System.ArgumentException">node is not associated with a view.</exception>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null) throw new System.ArgumentNullException("node");
            if (node.View == null) throw new ArgumentException("The node is not associated with a view.");

            // The cast yields null if the cell holds something other than CheckCellData, and that
            // null is handed to the edit control unchanged.
            CheckCellData data = node.CellValues[nColumnIndex] as CheckCellData;
            return new CheckExpressionEditControl(data)
            {
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellTextZone)
            };
        }

        /// <summary>
        /// Accepts the value of an editing control by converting it into the value to be saved in <c>TestTableObject</c>.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="control">The control returned by the earlier call to <c>BeginEdit</c> or <c>Bounds_Changed</c>.</param>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Returns the control's data object as the new cell value; a control of another type
            // makes the "as" cast null and this line throws.
            return (control as CheckExpressionEditControl).Data;
        }

        /// <summary>
        /// Editing never starts on a single click; the cell must be activated explicitly or by
        /// typing.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion Implementation of ITreeTableViewEditor
    }
}
