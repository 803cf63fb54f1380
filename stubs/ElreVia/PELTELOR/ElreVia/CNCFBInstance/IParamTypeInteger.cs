// Stand-in of the host (IDE core) type IParamTypeInteger: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>An integer parameter type with its range.</summary>
    public interface IParamTypeInteger : IParamType
    {
        long GetMin();

        long GetMax();
    }
}
