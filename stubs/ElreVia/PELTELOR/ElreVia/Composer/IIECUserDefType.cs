// Stand-in of the host (IDE core) type IIECUserDefType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A user defined type (function block, interface, structure) and where it is looked up.</summary>
    public interface IIECUserDefType : IIECType
    {
        ISourcePos Pos { get; }
    }
}
