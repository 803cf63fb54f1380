// Stand-in of the host (IDE core) type TraceEditor of the trace plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>The editor view of a trace: its diagram area; a right click on it opens the main window's context menu there.</summary>
    public class TraceEditor : UserControl, IView
    {
        readonly Panel _diagram = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };

        public TraceEditor()
        {
            Controls.Add(_diagram);
            _diagram.MouseUp += Trace_MouseUp;
        }

        /// <summary>How often a context menu was opened on the diagram.</summary>
        public int ContextMenuCount { get; private set; }

        void Trace_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            ContextMenuCount++;
            SystemInstances.EngineOrNull?.Frame?.DisplayContextMenu(System.Guid.Empty, null, null, _diagram, e.Location);
        }
    }
}
