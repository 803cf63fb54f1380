// Stand-in of the host (IDE core) type IModuleParamDecl3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter declaration of a module, third version: its range (null when none is written).</summary>
    public interface IModuleParamDecl3 : IModuleParamDecl
    {
        string Min { get; }
        string Max { get; }
    }
}
