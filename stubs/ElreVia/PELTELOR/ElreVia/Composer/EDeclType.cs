// Stand-in of the host (IDE core) type EDeclType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The kind of a declaration (bits; a function block has none of them set).</summary>
    public enum EDeclType
    {
        FunctionBlock = 0x00,
        Interface = 0x01,
        Struct = 0x02,
        Union = 0x04,
        Other = 0x08,
    }
}
