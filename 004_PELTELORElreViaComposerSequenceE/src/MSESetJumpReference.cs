/*
 * Starts setting the target of a jump-reference cell from the editor's context menu, only while
 * the editor is offline. Enabled stores the right-clicked jump-reference cell, and ExecuteBatch
 * hands that stored cell to the graphics control's BeginReferenceSet, so Enabled must be read for
 * the current click first. ExecuteBatch rechecks the editor and its offline state before starting.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using System.Drawing;
    using PELTELOR.ElreVia.Controls.Dialogs;

    using PELTELOR.ElreVia.Commands;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Controls;

	/// <summary>
	/// Editor Command MSESetJumpReference
	/// </summary>
	[TypeGuidAttribute("{4DF7182D-B5A8-46AA-9452-E43F8838EA3F}")]
    class MSESetJumpReference : PELTELOR.ElreVia.ComposerSequenceEditor.MSEStandardCommand, IStandardCommand
	{
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string Name
        {
            get
            {
                return MSEStrings.Cmd_SetJumpRef;
            }
        }

        public string Description
        {
            get { return MSEStrings.Cmd_SetJumpRef_Desc; }
        }

        public string ToolTipText
        {
            get { return MSEStrings.Cmd_SetJumpRef_Desc; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get
            {
                IModuleStepEditor editor;
                if (MIEActiveViewEditor(out editor) == null)
                    return false;

                if (editor == null)
                    return false;

                // Reference editing is blocked while online, the opposite of the breakpoint
                // commands.
                if (editor.IsOnline == true)
                    return false;

                // Any other cell type leaves the cell stored by an earlier click untouched.
                if (editor.RightClickedCell is IMSEJumpRefCell)
                {
                    m_LastSelectedCell = editor.RightClickedCell as IMSEJumpRefCell;
                    return true;
                }

                return false;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return (bContextMenu && this.Enabled);
        }

        public void ExecuteBatch(string[] arguments)
        {
            IModuleStepEditor editor;
            if (MIEActiveViewEditor(out editor) == null)
                return;

            if (editor == null)
                return;

            if (editor.IsOnline == true)
                return;

            if (m_LastSelectedCell != null)
            {
                // Hands the stored cell to the graphics control, which carries on the reference
                // setting; this command sets no reference itself.
                editor.MSEGfxControl.BeginReferenceSet(m_LastSelectedCell);
            }
        }


        #endregion

        /// <summary>
        /// Set by Enabled and never cleared, so it keeps the last jump-reference cell right-clicked
        /// while offline.
        /// </summary>
        IMSEJumpRefCell m_LastSelectedCell = null;
	} // class MSESetJumpReference
}
