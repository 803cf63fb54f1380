// Stand-in of the host (IDE core) type IGenDevSetParameterDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter value the device generator sets at a device.</summary>
    public interface IGenDevSetParameterDecl : IGenDevParameterDecl
    {
        string Value { get; }
    }
}
