// Stand-in of the host (IDE core) type TypeList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A list of data types by qualified name (empty for a device whose description declares none).</summary>
    public class TypeList : ITypeList
    {
        public IDictionary<string, ITypeDefinition> Types { get; } = new Dictionary<string, ITypeDefinition>();
    }
}
