// Stand-in of the host (IDE core) type ITypeList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The data types a device's description declares, by their qualified name (e.g. "local:Range_StationID").</summary>
    public interface ITypeList
    {
        IDictionary<string, ITypeDefinition> Types { get; }
    }
}
