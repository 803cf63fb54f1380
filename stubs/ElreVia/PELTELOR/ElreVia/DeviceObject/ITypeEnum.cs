// Stand-in of the host (IDE core) type ITypeEnum: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An enumeration type of a description: its values in order.</summary>
    public interface ITypeEnum : ITypeDefinition
    {
        IEnumerable<ITypeEnumComponent> TypeComponents { get; }
    }
}
