// Stand-in of the host (IDE core) type EInstRefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>How many instances an instance reference names.</summary>
    public enum EInstRefType
    {
        Single,
        Multi,
    }
}
