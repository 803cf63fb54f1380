// Stand-in of the host (IDE core) type IGeoData2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Geometric element data, second version.</summary>
    public interface IGeoData2 : IGeoData
    {
        ushort INTERN_MARK2 { get; set; }
    }
}
