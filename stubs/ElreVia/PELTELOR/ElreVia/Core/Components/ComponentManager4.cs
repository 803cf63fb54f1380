// Stand-in of the host (IDE core) type ComponentManager4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Older face of the component manager (used by the console tools). The first one created
    /// becomes the singleton; the stand-in adds nothing to it.
    /// </summary>
    public class ComponentManager4 : ComponentManager
    {
    }
}
