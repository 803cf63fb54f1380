// Stand-in of the host (IDE core) type IGenDevWildcardDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A device the device generator makes from a choice of devices (a wildcard).</summary>
    public interface IGenDevWildcardDecl : IGenDevDeviceDecl
    {
        string WildcardType { get; }
        string Description { get; }
    }
}
