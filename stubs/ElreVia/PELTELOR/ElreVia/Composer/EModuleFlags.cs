// Stand-in of the host (IDE core) type EModuleFlags: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Flags of a module (std.Meta).</summary>
    [System.Flags]
    public enum EModuleFlags
    {
        None = 0,
        /// <summary>The parameter page of its instances is not shown.</summary>
        DisableParams = 1,
        /// <summary>The toplevel page of its instances is not shown.</summary>
        DisableToplevel = 2,
    }
}
