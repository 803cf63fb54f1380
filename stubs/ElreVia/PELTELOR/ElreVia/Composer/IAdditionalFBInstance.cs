// Stand-in of the host (IDE core) type IAdditionalFBInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A function block instance an extension adds to a module instance's generated code.</summary>
    public interface IAdditionalFBInstance
    {
        string Name { get; }
        string Type { get; }
    }
}
