// Stand-in of the host (IDE core) type IModuleProxyDecl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A proxy of a module: a function block that stands for the module elsewhere.</summary>
    public interface IModuleProxyDecl
    {
        string Id { get; }
        IDecl FBDecl { get; }
    }
}
