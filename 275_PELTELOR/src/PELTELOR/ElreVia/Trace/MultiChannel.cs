using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

using CH = PELTELOR.ElreVia.Trace.Helper.CommandHelper;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Command to switch the multi channel mode on and off
    /// </summary>
    [TypeGuid("{18C941C5-11E9-4efa-8E91-22925D890194}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_multi_channel.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/multi_channel.htm")]
    public sealed class MultiChannel : TraceBaseCommand, IToggleCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MultiChannel()
            : base(Strings.MultiChannel, Strings.MultiChannel, 0, null, null)
        {
        }

        #region IToggleCommand Members

        /// <summary>
        /// Determines whether the command be displayed in menus and toolbars using a radio button or not
        /// </summary>
        /// <value><c>true</c> if radio button; otherwise, <c>false</c>.</value>
        public bool RadioCheck
        {
            get { return false; }
        }

        /// <summary>
        /// Determines if the command, when displayed in a menu, toolbars should be checked or not
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        public bool Checked
        {
            get
            {
                ITraceEditor editor = ActiveTrace;
                // With no active trace editor nothing is shown as checked, instead of failing on
                // null.
                return editor != null && editor.MultiChannel;
            }
        }

        /// <summary>
        /// Determines whether the command is displayed as enabled or not when it is in a menu or toolbar
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                ITraceEditor editor = ActiveTrace;
                // Enabled while the mode is on, so it can always be switched off again, even if
                // one or no signal is still visible. Otherwise it needs more than one visible
                // signal, e.g. three signals with two visible gives 2 > 1 and enables it, while
                // one visible gives 1 and disables it.
                return editor != null
                   && (editor.MultiChannel || PELTELOR.ElreVia.Utilities.Fun.Count(
                         PELTELOR.ElreVia.Utilities.Fun.Filter<TraceSignal>(
                            delegate(TraceSignal sig)
                            {
                               // Hidden signals are filtered out, so they do not count toward the
                               // two signals the mode needs.
                               return sig.Visible;
                            }, editor.Record.Signals)) > 1);
            }
        }

        /// <summary>
        /// Determines whether the command is visible or not when it is in a menu
        /// </summary>
        /// <param name="bContextMenu">If set to <c>true</c> the command is in a context menu.</param>
        /// <returns><c>true</c> if the command is visible; otherwise, <c>false</c>.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility depends only on the trace editor and menu kind, not on the mode, so the
            // item stays visible while it is disabled.
            return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
        }
        #endregion

        #region TraceBaseCommand Overrides

        /// <summary>
        /// Actually executes the batch
        /// </summary>
        /// <param name="arguments">Not used</param>
        protected override void DoExecuteBatch(string[] arguments)
        {
            ITraceEditor editor = ActiveTrace;
            // Does nothing when no trace editor is active, since the command may be run from a
            // batch without an open trace.
            if (editor != null)
               editor.MultiChannel = ! editor.MultiChannel;
        }
        #endregion
    }
}
