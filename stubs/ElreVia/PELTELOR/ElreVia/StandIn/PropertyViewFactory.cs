// Stand-in of the host (IDE core) property view factory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Makes the property view (under the guid the editors open it by).</summary>
    [TypeGuid("{458169A4-3ABD-4340-AB70-8B75496D76AA}")]
    public class PropertyViewFactory : IViewFactory
    {
        public IView Create()
        {
            return new PropertyView();
        }
    }
}
