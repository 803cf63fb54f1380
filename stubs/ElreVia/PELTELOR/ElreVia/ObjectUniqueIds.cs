// Stand-in of the host (IDE core) type ObjectUniqueIds: a plain replacement so the parts compile and run; not the real host.
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia
{
    /// <summary>(In the root namespace so that it is seen from every PELTELOR.ElreVia namespace, as a member would be.) A member of the host's IObject that the stand-in's interface leaves out: the generator of the ids of the elements inside the object (one per object).</summary>
    public static class ObjectUniqueIds
    {
        static readonly ConditionalWeakTable<IObject, IUniqueIdGenerator> s_generators = new ConditionalWeakTable<IObject, IUniqueIdGenerator>();

        extension(IObject obj)
        {
            public IUniqueIdGenerator UniqueIdGenerator
            {
                get { return s_generators.GetValue(obj, o => new PELTELOR.ElreVia.StandIn.UniqueIdGenerator()); }
            }
        }
    }
}
