// Stand-in of the host (IDE core) type IGenDevInstRefDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An instance reference the device generator makes.</summary>
    public interface IGenDevInstRefDecl
    {
        string InstRefID { get; }
        string ParentID { get; }
    }
}
