// Stand-in of the host (IDE core) type IFrame4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Newer face of the main window: asks before a view closes.</summary>
    public interface IFrame4 : IFrame2
    {
        /// <summary>Raised before a view of the window closes; a handler may cancel.</summary>
        event ViewCancelEventHandler ViewClosing;
    }
}
