/*
 * Centers the view on the online breakpoint-active cells one at a time, moving to the next cell on
 * each execution and wrapping around to the first. The position is kept in m_iListIndex across
 * calls, while the cell list is fetched afresh every time, so the index is checked against the
 * current count before use.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Help;

using PELTELOR.ElreVia.NavigatorControl;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Dialogs;
using PELTELOR.ElreVia.Online;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Online Command
	/// </summary>
	[TypeGuidAttribute("{E4A50F87-08D7-45E5-BA05-D9B0800AE85E}")]
    class MSECmdOnlineJumpToBreakpoint : MSEOnlineCommand, IStandardCommand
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
                return MSEStrings.Cmd_Online_JumpToBrk;
            }
        }

        public string Description
        {
            get { return MSEStrings.Cmd_Online_JumpToBrk_Desc; }
        }

        public string ToolTipText
        {
            get { return MSEStrings.Cmd_Online_JumpToBrk_Desc; }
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

                // The enumerator test looks for at least one active cell without counting them
                // all.
                if (editor.MSEGfxControl.OnlineBreakpointActiveCells.GetEnumerator().MoveNext() == true)
                    return true;

                return false;
            }
        }
        public bool IsVisible(bool bContextMenu)
        {
            return (!bContextMenu && this.Enabled);
        }

        public void ExecuteBatch(string[] arguments)
        {
            IModuleStepEditor editor;
            if (MIEActiveViewEditor(out editor) == null)
                return;

            if (editor == null)
                return;

            if (editor.IsOnline == false)
                return;

            // Copied into a list so the cells can be addressed by position.
            IList<IMSECell> breakpoints = new List<IMSECell>(editor.MSEGfxControl.OnlineBreakpointActiveCells);
            if (breakpoints.Count < 1)
                return;

            // sicherstellen, dass die Zelle noch existiert
            if (breakpoints.Count <= m_iListIndex)
                m_iListIndex = 0;

            // sofort den Fokus auf die Zelle legen
            breakpoints[m_iListIndex].CenterViewToCell();
            // Incremented after use, so the stored value is the index of the next cell to show.
            m_iListIndex++;
        }

        #endregion

        #region Member

        /// <summary>
        /// Position of the next cell to center, starting at the first one.
        /// </summary>
        int m_iListIndex = 0;

        #endregion

	} // class MSECmdOnlineJumpToBreakpoint
}
