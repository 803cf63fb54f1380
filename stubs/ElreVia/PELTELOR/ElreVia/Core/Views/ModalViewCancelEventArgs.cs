// Stand-in of the host (IDE core) type ModalViewCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System.ComponentModel;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A modal view is about to close; a handler may cancel.</summary>
    public class ModalViewCancelEventArgs : CancelEventArgs
    {
        public ModalViewCancelEventArgs(IView view)
        {
            View = view;
        }

        public IView View { get; }
    }
}
