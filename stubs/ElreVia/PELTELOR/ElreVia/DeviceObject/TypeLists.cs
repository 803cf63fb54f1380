// Stand-in of the host (IDE core) type TypeLists: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// AddStructureType as parts call it on <see cref="ITypeList"/> (an extension member: the interface has implementers
    /// without it): adds a structure type to the list, keyed by its name as the callers look it up.
    /// </summary>
    public static class TypeLists
    {
        extension(ITypeList list)
        {
            public ITypeStructureUnion AddStructureType(string stNamespace, string stName)
            {
                var type = new StructureType(stNamespace, stName);
                list.Types[stName] = type;
                return type;
            }
        }
    }
}
