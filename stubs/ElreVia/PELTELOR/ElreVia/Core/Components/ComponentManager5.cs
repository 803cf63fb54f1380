// Stand-in of the host (IDE core) type ComponentManager5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Newer face of the component manager. The first one created (before the singleton is asked
    /// for) becomes the singleton; the stand-in adds nothing to it yet.
    /// </summary>
    public class ComponentManager5 : ComponentManager
    {
    }
}
