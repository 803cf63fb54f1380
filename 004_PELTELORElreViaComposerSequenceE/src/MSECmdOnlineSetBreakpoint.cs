/*
 * Toggles the online breakpoint flag of the right-clicked cell from the context menu. Enabled does
 * the checks and stores the cell in m_LastSelectedOnlineCell; ExecuteBatch flips that stored
 * cell's flag and Checked reports it, so both depend on Enabled having been read for the current
 * click. The command is offered only when the module behind the cell declares a non-empty online
 * breakpoint expression.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Composer;

using PELTELOR.ElreVia.NavigatorControl;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Dialogs;
using PELTELOR.ElreVia.Online;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Online Command
	/// </summary>
	[TypeGuidAttribute("{4BE620F9-7ED8-4B72-96A8-AA252C4C07A5}")]
    class MSECmdOnlineSetBreakpoint : MSEOnlineCommand, IToggleCommand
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
                return MSEStrings.Cmd_Online_SetBrk;
            }
        }

        public string Description
        {
            get { return MSEStrings.Cmd_Online_SetBrk_Desc; }
        }

        public string ToolTipText
        {
            get { return MSEStrings.Cmd_Online_SetBrk_Desc; }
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

                if (editor.IsOnline == false)
                    return false;

                // If the right-clicked cell is not an IMSECell, the cell stored by an earlier call
                // stays unchanged while Enabled returns false.
                if (editor.RightClickedCell is IMSECell)
                {
                    m_LastSelectedOnlineCell = editor.RightClickedCell as IMSECell;

                    if (m_LastSelectedOnlineCell == null)
                        return false;

					// The cell's sequence instance GUID is resolved in the primary project to
					// reach the module instance and, through it, the module's metadata.
					IModuleInstanceObject module = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_LastSelectedOnlineCell.Sequence.Instance.InstanceGuid);
					if (module == null)
						return false;

					IModule part = module.MetaData;
					if (part == null)
						return false;

                    // The step declaration is the module extension registered under the
                    // ModuleStepDeclCreator ID; a module without one cannot take online
                    // breakpoints.
                    IModuleStepDecl decl = (IModuleStepDecl)part.GetExtensionDecl(ModuleStepDeclCreator.ID);

                    if (decl == null)
                        return false;

                    // A cell counts as breakpoint-capable only when the declaration supplies a
                    // non-empty breakpoint expression.
                    if (decl.OnlineBreakpointExpr != string.Empty)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        public bool IsVisible(bool bContextMenu)
        {
            // Shown only in the context menu, unlike the two online navigation commands, which
            // appear only outside it.
            return (bContextMenu && this.Enabled);
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (m_LastSelectedOnlineCell != null)
            {
                // Flips the flag on whichever cell Enabled stored last; nothing is rechecked here.
                m_LastSelectedOnlineCell.OnlineBreakpoint = !m_LastSelectedOnlineCell.OnlineBreakpoint;
            }
        }




        #endregion

        #region IToggleCommand Members

        public bool RadioCheck
        {
            get { return false; }
        }

        public bool Checked
        {
            // Reflects the stored cell's flag so the menu entry shows as checked while a
            // breakpoint is set; false before any cell has been stored.
            get { return m_LastSelectedOnlineCell != null ? m_LastSelectedOnlineCell.OnlineBreakpoint : false; }
        }

        #endregion

        private IMSECell m_LastSelectedOnlineCell = null;
	} // class MSECmdOnlineSetBreakpoint
}
