// Stand-in of the host (IDE core) type IModuleSlotDecl2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot declaration, second version: the default name of a new instance in it and its modifiers (e.g. HIDE).</summary>
    public interface IModuleSlotDecl2 : IModuleSlotDecl
    {
        string DefaultInstName { get; }
        IEnumerable<string> Modifiers { get; }
    }
}
