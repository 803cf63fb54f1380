// Stand-in of the host (IDE core) type IIECType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A type as the composer reads it from a declaration (a slot's or instance reference's type).</summary>
    public interface IIECType
    {
        string Name { get; }
    }
}
