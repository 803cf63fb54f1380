// Stand-in of the host (IDE core) type GenericObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Base of the host's persistent objects that are stored by their members marked for serialization (see <see cref="GenericObject"/>).</summary>
    public abstract class GenericObject2 : GenericObject, IGenericObject
    {
    }
}
