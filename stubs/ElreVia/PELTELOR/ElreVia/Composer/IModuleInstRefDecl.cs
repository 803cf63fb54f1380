// Stand-in of the host (IDE core) type IModuleInstRefDecl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An instance reference of a module: a variable of its function block set to other instances (by their paths).</summary>
    public interface IModuleInstRefDecl
    {
        string Id { get; }
        string Description { get; }
        EInstRefType InstRefType { get; }
        int MinConnections { get; }
        /// <summary>0: no limit.</summary>
        int MaxConnections { get; }
        IIECType Type { get; }
        bool IsInterfaceType { get; }
        string VarPath { get; }
        string ArraySizeVarPath { get; }
    }
}
