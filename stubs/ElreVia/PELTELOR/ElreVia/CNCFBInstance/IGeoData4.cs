// Stand-in of the host (IDE core) type IGeoData4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Geometric element data, fourth version.</summary>
    public interface IGeoData4 : IGeoData3
    {
        uint FEATURE_FLAGS { get; set; }
        double[] aAdditionalParams { get; set; }
    }
}
