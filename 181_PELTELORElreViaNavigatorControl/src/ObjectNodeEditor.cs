using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// A default editor for node objects.
    /// </summary>
    internal class ObjectNodeEditor : TextBoxTreeTableViewEditor
    {
        #region Variables

        /// <summary>
        /// Shared instance of the editor.
        /// </summary>
        public static readonly ObjectNodeEditor Singleton = new ObjectNodeEditor();

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectNodeEditor()
            : base()
        {
        }

        #endregion
        #region Element Operations

        /// <summary>
        /// Begins editing a cell.
        /// </summary>
        /// <param name="node">The <see cref="TreeTableViewNode"/> to edit.</param>
        /// <param name="nColumnIndex">Index of the column of the cell to edit.</param>
        /// <param name="cImmediate">The <see cref="Char"/> which had initiated a direct edit or ESCAPE (<see cref="TreeTableView.NoEditing"/>).</param>
        /// <param name="bEditComplete">A <see cref="Boolean"/> which must be set to true if the editing is complete and no control is returned.</param>
        /// <returns>The created <see cref="Control"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // Node data is expected to be present; it is dereferenced below without a check.
            INavigatorControlObjectNodeData nodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
            Control editControl = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            // The editor starts from OrgName instead of the displayed Text. This lets the user
            // rename the underlying name rather than any decorated display form.
            editControl.Text = nodeData.OrgName;
            // AcceptEdit reads the original node data back from Tag, so the edit control must keep
            // it.
            editControl.Tag = nodeData;
            return editControl;
        }

        /// <summary>
        /// Ends editing the cell and returns the edited value as new node data.
        /// </summary>
        /// <param name="node">The <see cref="TreeTableViewNode"/> which is edited.</param>
        /// <param name="control">The <see cref="Control"/> which was used for editing.</param>
        /// <returns>The edited value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="control"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="control"/>'s tag is not a <see cref="INavigatorControlObjectNodeData"/> object.</exception>
        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            // Control.Tag is set only by BeginEdit, so this rejects controls that did not come
            // from it.
            if (!(control.Tag is INavigatorControlObjectNodeData))
            {
                throw new ArgumentException(@"Control does not have a valid tag.");
            }
            INavigatorControlObjectNodeData navControlNodeData = (INavigatorControlObjectNodeData)control.Tag;
            // Every property is copied from the original data except the two name values, which
            // both take the edited text. Message data is carried over only when the original
            // implements INavigatorControlObjectNodeData2.
            return new ObjectNodeData(navControlNodeData.ProjectHandle, navControlNodeData.ObjectGuid, navControlNodeData.Icon, 
                null, navControlNodeData.DecoratingIcons, control.Text, control.Text, navControlNodeData.ForeColor, navControlNodeData.BackColor, 
                navControlNodeData.FontStyle, navControlNodeData.Checkable, navControlNodeData.Checked, 
                navControlNodeData.ActionButtonIcons, navControlNodeData.ActionButtonExecuteCallbacks,
                (navControlNodeData is INavigatorControlObjectNodeData2) ? ((INavigatorControlObjectNodeData2)navControlNodeData).AssociatedMessages : null,
                (navControlNodeData is INavigatorControlObjectNodeData2) ? ((INavigatorControlObjectNodeData2)navControlNodeData).ReferenceSubMessage : null);
        }

        #endregion

    }
    
}
