// Stand-in of the host (IDE core) property view: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The property view: shows the root nodes of the provider in front (the frame's active view, if it is one).</summary>
    public class PropertyView : IPropertyViewEx2
    {
        /// <summary>The nodes shown.</summary>
        public IPropertyViewNode[] Nodes { get; private set; } = new IPropertyViewNode[0];

        public void UpdateModel()
        {
            var provider = SystemInstances.EngineOrNull?.Frame?.ActiveView as IPropertyViewModelProvider;
            Nodes = provider == null ? new IPropertyViewNode[0] : provider.PropertyRootNodes ?? new IPropertyViewNode[0];
        }

        public void ChangeSelection(IPropertyViewNode[] nodes)
        {
            Nodes = nodes ?? new IPropertyViewNode[0];
        }
    }
}
