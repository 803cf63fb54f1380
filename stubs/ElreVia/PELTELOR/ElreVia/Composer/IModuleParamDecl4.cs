// Stand-in of the host (IDE core) type IModuleParamDecl4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter declaration of a module, fourth version: the group it is shown in (null when none).</summary>
    public interface IModuleParamDecl4 : IModuleParamDecl3
    {
        string GroupID { get; }
        string GroupName { get; }
    }
}
