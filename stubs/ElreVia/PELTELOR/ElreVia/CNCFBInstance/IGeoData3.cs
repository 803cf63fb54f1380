// Stand-in of the host (IDE core) type IGeoData3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Geometric element data, third version.</summary>
    public interface IGeoData3 : IGeoData2
    {
        int SENTENCE_NR { get; set; }
        double VEL_END_SAFE { get; set; }
    }
}
