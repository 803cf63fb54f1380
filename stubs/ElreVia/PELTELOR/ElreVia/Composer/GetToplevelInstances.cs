// Stand-in of the host (IDE core) type GetToplevelInstances: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Gives the toplevel module instances of the project of a module instance editor.</summary>
    public delegate IList<IModuleInstance> GetToplevelInstances();
}
