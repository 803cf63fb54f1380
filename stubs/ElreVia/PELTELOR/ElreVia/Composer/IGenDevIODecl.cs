// Stand-in of the host (IDE core) type IGenDevIODecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An IO the device generator makes.</summary>
    public interface IGenDevIODecl
    {
        string IOID { get; }
        string ParentID { get; }
    }
}
