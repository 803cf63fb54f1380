using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	/// <summary>
    /// Editor for boolean values as in the column "Action taken" incl. the help system.
	/// </summary>
	internal class BoolAssignTTVEditor : ITreeTableViewEditor
    {
		#region Singleton
		/// <summary>
		/// Created lazily on first access without locking, so this expects access from the UI
		/// thread only.
		/// </summary>
		private static BoolAssignTTVEditor s_singleton;
        /// <summary>
        /// The only available instance.
        /// </summary>
        public static BoolAssignTTVEditor Singleton
        {
            get
            {
                if (s_singleton == null) s_singleton = new BoolAssignTTVEditor();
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
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			TreeTableView parentView = node.View;
			if (parentView == null)
				throw new ArgumentException("The node is not associated with a view.");

            // The combo box carries this cell data in its Tag so that AcceptEdit can write the
            // chosen value back into the same object.
            InputCellData inputCellData = node.CellValues[nColumnIndex] as InputCellData;
			ComboBoxWithHelper comboBoxWithHelper = new ComboBoxWithHelper()
			{
                BackColor = parentView.BackColor,
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellTextZone),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = parentView.Font,
                ForeColor = parentView.ForeColor,
                IntegralHeight = true,
                Sorted = false,
                Tag = inputCellData
			};

			// The helper must fill the items before the selection is set below, otherwise
			// SelectedIndex would be out of range.
			comboBoxWithHelper.UseHelper(BoolHelper.Assign);
			// An unset cell shows the first item; otherwise the index is looked up from the stored
			// value.
			if (inputCellData.Value == null)
				comboBoxWithHelper.SelectedIndex = 0;
			else
				comboBoxWithHelper.SelectedIndex = BoolHelper.Assign.GetIndex(inputCellData.Value);

			// Check if a key was pressed to edit the cell; move to an item starting with that letter, if so.
			if (cImmediate >= 'a' && cImmediate <= 'z')
				SendKeys.Send(cImmediate.ToString());

			return comboBoxWithHelper;
		}


        /// <summary>
        /// Accepts the value of an editing control by converting it into the value to be saved in <c>TestTableObject</c>.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="control">The control returned by the earlier call to <c>BeginEdit</c> or <c>Bounds_Changed</c>.</param>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The cell data object from BeginEdit is changed in place and then returned as the new
            // cell value.
            InputCellData inputCellData = control.Tag as InputCellData;
            ComboBoxWithHelper comboBoxWithHelper = (ComboBoxWithHelper)control;

            int nIndex = comboBoxWithHelper.SelectedIndex;
            inputCellData.Value = BoolHelper.Assign.GetStorageValue(nIndex);
            return inputCellData;
        }

		/// <summary>
		/// Editing never starts on a single click.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
        #endregion Implementation of ITreeTableViewEditor
    }
}
