// Stand-in of the host (IDE core) type IModuleMetaData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The description of a module (std.Meta): texts, category, the prefix of its instances' names, its icon.</summary>
    public interface IModuleMetaData
    {
        string Description { get; }
        string Category { get; }
        string InstPrefix { get; }
        System.Drawing.Icon SmallIcon { get; }
    }
}
