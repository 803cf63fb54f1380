// Stand-in of the host (IDE core) type IModuleMetaData2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The description of a module, second version: the default name of a new instance.</summary>
    public interface IModuleMetaData2 : IModuleMetaData
    {
        string DefaultInstName { get; }
    }
}
