// Stand-in of the host (IDE core) type IFBCounter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A filter that passes the elements on unchanged and counts them.</summary>
    public interface IFBCounter : IFBFilter
    {
        int NumGeoInfos { get; }
    }
}
