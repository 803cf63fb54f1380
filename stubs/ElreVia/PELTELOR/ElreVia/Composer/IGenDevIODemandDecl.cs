// Stand-in of the host (IDE core) type IGenDevIODemandDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An IO the device generator asks the user for.</summary>
    public interface IGenDevIODemandDecl : IGenDevIODecl
    {
        string Desc { get; }
        IList<string> Properties { get; }
    }
}
