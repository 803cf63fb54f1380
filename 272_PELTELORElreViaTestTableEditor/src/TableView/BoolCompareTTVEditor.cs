using Ctrls = System.Windows.Forms;
using System;

using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	/// <summary>
	/// Editor for boolean values as in the columns "Recorded" and "Action take"
	/// incl. the help system.
	/// </summary>
	internal class BoolCompareTTVEditor : ITreeTableViewEditor
	{
		#region Singleton
		/// <summary>
		/// Created lazily on first access without locking, so this expects access from the UI
		/// thread only.
		/// </summary>
		private static BoolCompareTTVEditor s_singleton;
        /// <summary>
        /// The only available instance.
        /// </summary>
        public static BoolCompareTTVEditor Singleton
        {
            get
            {
                if (s_singleton == null) s_singleton = new BoolCompareTTVEditor();
                return s_singleton;
            }
        }
		#endregion Singleton

		#region Implementation of ITreeTableViewEditor
		/// <summary>
        /// Creates the control or in this case the helper for editing.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="nColumnIndex">Index of the column that should be edited.</param>
        /// <param name="cImmediate">The char that started the edit process or '\0' if the edit process was started by an explicit request of the user.</param>
        /// <param name="bEditComplete">Indicates wether edit process is done with that call to <c>BeginEdit</c> and <c>AcceptEdit</c> or more events/calls have to be processed for accomplishing this.</param>
        /// <returns>The Control to be used for editing.</returns>
        /// <exception cref="System.ArgumentNullException">node is null.</exception>
        /// <exception cref="System.ArgumentException">node is not associated with a view.</exception>
        public Ctrls.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null) throw new System.ArgumentNullException("node");
            if (node.View == null) throw new ArgumentException("The node is not associated with a view.");

            CheckCellData data = node.CellValues[nColumnIndex] as CheckCellData;
			// The control edits a clone, so cancelling the edit leaves the stored cell untouched;
			// only AcceptEdit hands back the changed copy.
			data = data.Clone() as CheckCellData;
            TreeTableView parentView = node.View;

            BoolCompareControl control = new BoolCompareControl(parentView, data);
            control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellTextZone);

            // Check if there any key was presst to edit the cell
            if (cImmediate >= 'a' && cImmediate <= 'z')
                Ctrls.SendKeys.Send(cImmediate.ToString());

            return control;
        }


        /// <summary>
        /// Accepts the value of an control by converting it into the value to be saved in <c>TestTableObject</c>.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="control">The control returned by the earlier call to <c>BeginEdit</c> or <c>Bounds_Changed</c>.</param>
        public Object AcceptEdit(TreeTableViewNode node, Ctrls.Control control)
        {
            // Returns the cloned and edited data; a control of another type makes the cast null
            // and this line throws.
            return (control as BoolCompareControl).Data;
        }


        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
        #endregion Implementation of ITreeTableViewEditor
    }
}
