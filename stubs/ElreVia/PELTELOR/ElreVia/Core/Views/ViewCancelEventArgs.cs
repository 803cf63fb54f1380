// Stand-in of the host (IDE core) type ViewCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System.ComponentModel;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view is about to close; a handler may cancel.</summary>
    public class ViewCancelEventArgs : CancelEventArgs
    {
        public ViewCancelEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}
