// Stand-in of the host (IDE core) type IViewInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewInfo2 : IViewInfo
    {
        /// <summary>Where the view is docked.</summary>
        DockSituation DockSituation { get; }
    }
}
