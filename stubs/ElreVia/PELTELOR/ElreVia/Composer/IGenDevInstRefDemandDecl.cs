// Stand-in of the host (IDE core) type IGenDevInstRefDemandDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An instance reference the device generator asks the user for.</summary>
    public interface IGenDevInstRefDemandDecl : IGenDevInstRefDecl
    {
        string Desc { get; }
        IList<string> Properties { get; }
    }
}
