// Stand-in of the host (IDE core) type ModuleOwnership: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>How a module instance is held (flags).</summary>
    [System.Flags]
    public enum ModuleOwnership
    {
        None = 0,
        /// <summary>Owned by the slot of its parent instance.</summary>
        Submodule = 1,
        /// <summary>Toplevel (in no slot).</summary>
        Toplevel = 2,
    }
}
