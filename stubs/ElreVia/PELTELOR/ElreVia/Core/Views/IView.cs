// Stand-in of the host (IDE core) type IView: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view (dockable window) of the main window.</summary>
    public interface IView
    {
    }
}
