// Stand-in of the host (IDE core) type IGenDevParameterDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter of a generated device.</summary>
    public interface IGenDevParameterDecl
    {
        string ID { get; }
    }
}
