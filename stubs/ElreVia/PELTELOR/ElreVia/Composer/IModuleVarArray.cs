// Stand-in of the host (IDE core) type IModuleVarArray: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A variable array of a module: an array variable of its function block sized by another.</summary>
    public interface IModuleVarArray
    {
        string Id { get; }
        IIECType Type { get; }
        string VarPath { get; }
        string ArraySizeVarPath { get; }
        string InstanceName { get; }
        IList<string> Pragmas { get; }
    }
}
