// Stand-in of the host (IDE core) type IVector3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A vector of three coordinates.</summary>
    public interface IVector3
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }
}
