// Stand-in of the host (IDE core) type GfxCellMouseEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A mouse button pressed on a cell of a graphic editor control (the cell is null when on none).</summary>
    public class GfxCellMouseEventArgs : EventArgs
    {
        public GfxCellMouseEventArgs(GfxCell cell, MouseEventArgs mouse)
        {
            Cell = cell;
            Mouse = mouse;
        }

        public GfxCell Cell { get; }

        public MouseEventArgs Mouse { get; }
    }
}
