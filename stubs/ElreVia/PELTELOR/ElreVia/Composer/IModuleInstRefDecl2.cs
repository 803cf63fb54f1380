// Stand-in of the host (IDE core) type IModuleInstRefDecl2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An instance reference declaration, second version: its modifiers.</summary>
    public interface IModuleInstRefDecl2 : IModuleInstRefDecl
    {
        IEnumerable<string> Modifiers { get; }
    }
}
