// Stand-in of the host (IDE core) type ContextMenuEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A context menu is asked for, by the mouse or by the keyboard.</summary>
    public class ContextMenuEventArgs : EventArgs
    {
        public ContextMenuEventArgs(bool bInvokedByKeyboard)
        {
            InvokedByKeyboard = bInvokedByKeyboard;
        }

        public bool InvokedByKeyboard { get; }
    }
}
