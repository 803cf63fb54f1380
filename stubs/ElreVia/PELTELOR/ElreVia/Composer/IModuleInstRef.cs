// Stand-in of the host (IDE core) type IModuleInstRef: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The instances an instance reference of a module instance names (by their paths).</summary>
    public interface IModuleInstRef
    {
        string DeclId { get; }
        IList<string> Instances { get; }
    }
}
