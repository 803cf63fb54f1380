// Stand-in of the host (IDE core) type IParamTypeEnum: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>An enumeration parameter type with its values.</summary>
    public interface IParamTypeEnum : IParamType
    {
        IEnumerable<IEnumEntry> GetValues();
    }
}
