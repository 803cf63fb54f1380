// Stand-in of the host (IDE core) type IFrame5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame5 : IFrame
    {
        /// <summary>What the frame knows of the open view (its factory, instance name, docking); null for a view it did not open.</summary>
        IViewInfo GetViewInfo(IView view);
    }
}
