// Stand-in of the host (IDE core) type IFrame2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Newer face of the main window: tells when a view was closed. (Members are added as parts need them.)</summary>
    public interface IFrame2 : IFrame
    {
        /// <summary>Raised after a view of the window was closed.</summary>
        event ViewEventHandler ViewClosed;

        /// <summary>Raised after a view was opened in the window.</summary>
        event ViewEventHandler ViewOpened;
    }
}
