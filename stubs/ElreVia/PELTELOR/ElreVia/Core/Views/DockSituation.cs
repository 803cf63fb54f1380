// Stand-in of the host (IDE core) type DockSituation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public enum DockSituation
    {
        /// <summary>In the document area of the main window.</summary>
        Document,
        Docked,
        Floated,
        Hidden
    }
}
