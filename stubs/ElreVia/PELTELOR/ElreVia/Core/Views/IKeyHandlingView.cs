// Stand-in of the host (IDE core) type IKeyHandlingView: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view that handles keys before the frame does (when it intercepts keys).</summary>
    public interface IKeyHandlingView
    {
        bool InterceptKeys { get; }

        bool HandleKeyDown(KeyEventArgs key);

        bool HandleKeyUp(KeyEventArgs key);
    }
}
