/*
 * Moves online breakpoints one step forward. For each cell where a breakpoint is currently active,
 * it finds and flags the reachable steps that allow breakpoints, then clears the current
 * breakpoints. Enabled must run before ExecuteBatch, because Enabled caches the active breakpoint
 * cells that ExecuteBatch reads, and ExecuteBatch returns at once while that cache is still null.
 * The cells flagged on one run are kept in m_OldBreakpoints so the next run can unflag those that
 * did not become active. The search walks jump references and children depth-first and stops at
 * each breakpoint-capable step.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Commands;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using System.Drawing;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Online Command
	/// </summary>
	[TypeGuidAttribute("{511263BB-D091-40AA-B85D-3E97D17E84B6}")]
    class MSECmdOnlineBreakpointToNextStep : MSEOnlineCommand, IStandardCommand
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
                return MSEStrings.Cmd_Online_MoveBrk;
            }
        }

        public string Description
        {
            get { return MSEStrings.Cmd_Online_MoveBrk_Desc; }
        }

        public string ToolTipText
        {
            get { return MSEStrings.Cmd_Online_MoveBrk_Desc; }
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
                // Only an online editor with at least one breakpoint-active cell enables the
                // command; on any early false return, the cached cell set keeps its previous
                // value.
                if (MIEActiveViewEditor(out editor) == null)
                    return false;

                if (editor == null)
                    return false;

                if (editor.IsOnline == false)
                    return false;

                // Cached here for ExecuteBatch, which does not query the editor itself.
                m_BreakpointActiveCells = editor.MSEGfxControl.OnlineBreakpointActiveCells;

                // MoveNext on a fresh enumerator tests for at least one cell without counting the
                // whole sequence.
                if (m_BreakpointActiveCells.GetEnumerator().MoveNext() == true)
                    return true;

                return false;
            }
        }
        public bool IsVisible(bool bContextMenu)
        {
            return (!bContextMenu && this.Enabled);
        }

        /// <summary>
        /// Collects into sList the nearest breakpoint-capable steps reachable from mS, starting a
        /// fresh visited set on each call so separate calls share no visits.
        /// </summary>
        public void SearchNextBreakpointAbles(ISequenceStep mS, ref IList<ISequenceStep> sList)
        {
            SearchNextBreakpointAbles(mS, ref sList, new HashSet<ISequenceStep>());
        }

        private void SearchNextBreakpointAbles(ISequenceStep mS, ref IList<ISequenceStep> sList, HashSet<ISequenceStep> visited)
        {
            // HashSet.Add returns false for a step already entered, which ends this branch. A step
            // added to sList is not marked visited, so a step reached by two paths, e.g. through a
            // jump reference and as a child, appears twice in sList.
            if (!visited.Add(mS))
                return;

            // ist die aktuelle Sequenz ein QuerRef
            // muss geprüft werden, ob der QuerRef einen breakpoint zulässt
            foreach (GfxCell c in mS.Cell.Cells)
            {
                IMSEJumpRefCell jumpRef = c as IMSEJumpRefCell;
                if (jumpRef != null && jumpRef.ReferenceStep != null)
                {
                    // A referenced step that allows breakpoints is itself a stop point; otherwise
                    // the search continues behind the reference with the shared visited set.
                    ISequenceStep refStep = jumpRef.ReferenceStep;

                    // will der QuerRef einen Breakpoint haben
                    if (refStep.Cell.HasOnlineBreakpointMode)
                    {
                        // ja, dann nehmen wir diese Sequenz in die Liste auf
                        sList.Add(refStep);
                        continue;
                    }
                    else
                    {
                        // nein, dann den Baum dort ebenfalls durchsuchen
                        SearchNextBreakpointAbles(refStep, ref sList, visited);
                    }
                }
            }

            // alle Kinder durchsuchen
            foreach (ISequenceStep step in mS.Childs)
            {
                // ist der Step breakpoint-fähig?
                if (step.Cell.HasOnlineBreakpointMode)
                {
                    // A breakpoint-capable child ends the descent on its branch, so only the first
                    // capable step along each path is collected.
                    sList.Add(step);
                }
                else
                {
                    // Steps already visited are skipped, so cycles of references or children
                    // terminate.
                    SearchNextBreakpointAbles(step, ref sList, visited);
                }
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Null until Enabled has been read at least once.
            if (m_BreakpointActiveCells == null)
                return;

            // erstmal die Zellen deselektieren, die nicht mehr breakpoint-aktiv sind
            foreach (IMSECell cell in m_OldBreakpoints)
            {
                // Cells flagged on the previous run that did not become breakpoint-active are
                // unflagged; cells that did become active keep their flag here and are left to the
                // final loop.
                if (cell.IsOnlineBreakpointActive == false && cell.OnlineBreakpoint == true)
                    cell.OnlineBreakpoint = false;
            }
            m_OldBreakpoints.Clear();

            

            // jede Zelle sichten
            foreach (IMSECell cell in m_BreakpointActiveCells)
            {
                // A new list for each active cell, so a step reached from several active cells is
                // flagged and recorded once for each of them.
                IList<ISequenceStep> breakpointableSteps = new List<ISequenceStep>();

                // alle breakpoint-fähigen Sequenzen in einer Liste sammeln
                SearchNextBreakpointAbles(cell.Sequence, ref breakpointableSteps);

                // nun den Breakpoint setzen und die alten Breakpoints entfernen
                foreach (ISequenceStep step in breakpointableSteps)
                {
                    step.Cell.OnlineBreakpoint = true;
                    m_OldBreakpoints.Add(step.Cell);
                }
            }

            // jetzt alle aktuellen Breakpoints löschen
            foreach (IMSECell cell in m_BreakpointActiveCells)
            {
                // Runs after the new flags are set, so the currently active breakpoints are
                // removed only once their successors carry breakpoints.
                cell.OnlineBreakpoint = false;
            }
        }

        #endregion

        /// <summary>
        /// Set by Enabled; ExecuteBatch enumerates it twice, first to flag successors and then to
        /// clear the active cells.
        /// </summary>
        IEnumerable<IMSECell> m_BreakpointActiveCells = null;

        /// <summary>
        /// Cells flagged by the last ExecuteBatch, checked and emptied at the start of the next
        /// one.
        /// </summary>
        IList<IMSECell> m_OldBreakpoints = new List<IMSECell>();
	} // class MSECmdOnlineBreakpointToNextStep
}
