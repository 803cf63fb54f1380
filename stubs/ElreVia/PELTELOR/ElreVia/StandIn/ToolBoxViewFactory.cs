// Stand-in of the host (IDE core) toolbox view factory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Makes the toolbox view (under the guid the editors open it by).</summary>
    [TypeGuid("{1C243B97-28C7-494b-BF6C-4B158342FA86}")]
    public class ToolBoxViewFactory : IViewFactory
    {
        public IView Create()
        {
            return new ToolBoxView();
        }
    }
}
