// Stand-in of the host (IDE core) type IGenDevFlexiWildcardDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A wildcard of several devices.</summary>
    public interface IGenDevFlexiWildcardDecl : IGenDevWildcardDecl
    {
        int MaxDevices { get; }
    }
}
