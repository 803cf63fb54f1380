// Stand-in of the host (IDE core) type ViewEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view of the main window (e.g. one that was closed).</summary>
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}
