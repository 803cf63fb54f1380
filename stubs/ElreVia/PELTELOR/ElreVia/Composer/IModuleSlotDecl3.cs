// Stand-in of the host (IDE core) type IModuleSlotDecl3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A slot declaration, third version: a slot of a POINTER TO a function block type (null when the slot has an interface type).</summary>
    public interface IModuleSlotDecl3 : IModuleSlotDecl2
    {
        IIECType PointerType { get; }
    }
}
