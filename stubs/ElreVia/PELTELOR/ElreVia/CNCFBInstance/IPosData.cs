// Stand-in of the host (IDE core) type IPosData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A position of the CNC path: X, Y, Z, the additional axes and auxiliary data.</summary>
    public interface IPosData : IVector3
    {
        double[] A { get; }
        double AA { get; set; }
        double BB { get; set; }
        double CC { get; set; }
        ushort AUXDATA { get; set; }
        ushort SPROFILE { get; set; }
    }
}
