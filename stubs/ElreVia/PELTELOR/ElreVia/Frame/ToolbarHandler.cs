// Stand-in of the host (IDE core) type ToolbarHandler of the main window: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Frame
{
    /// <summary>Brings the main window's toolbar up to the active view (its commands act on that view).</summary>
    public class ToolbarHandler
    {
        /// <summary>The view that was active when the toolbar was last brought up to date.</summary>
        internal IView ActiveViewDuringLastUpdate { get; private set; }

        /// <summary>Brings the toolbar up to the view that is active now.</summary>
        public void Update()
        {
            ActiveViewDuringLastUpdate = SystemInstances.EngineOrNull?.Frame?.ActiveView;
        }
    }
}
