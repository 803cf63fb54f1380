// Stand-in of the host (IDE core) type IGenDevAddParameterDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter the device generator adds to a device.</summary>
    public interface IGenDevAddParameterDecl : IGenDevParameterDecl
    {
        string ParameterName { get; }
        string ParameterType { get; }
    }
}
