// Stand-in of the host (IDE core) type OwningPlugInComponent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The owner of a type that a plug-in holds: that plug-in.</summary>
    public class OwningPlugInComponent
    {
        public OwningPlugInComponent(PlugInName plugInName)
        {
            PlugInName = plugInName;
        }

        public PlugInName PlugInName { get; }
    }
}
