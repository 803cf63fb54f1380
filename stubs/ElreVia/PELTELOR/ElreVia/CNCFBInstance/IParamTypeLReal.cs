// Stand-in of the host (IDE core) type IParamTypeLReal: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A floating point parameter type with its range.</summary>
    public interface IParamTypeLReal : IParamType
    {
        double GetMin();

        double GetMax();
    }
}
