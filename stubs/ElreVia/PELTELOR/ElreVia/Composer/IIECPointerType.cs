// Stand-in of the host (IDE core) type IIECPointerType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>POINTER TO a type.</summary>
    public interface IIECPointerType : IIECType
    {
        IIECType Base { get; }
    }
}
