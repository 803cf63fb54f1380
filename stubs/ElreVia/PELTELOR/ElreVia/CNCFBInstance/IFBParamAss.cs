// Stand-in of the host (IDE core) type IFBParamAss: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A value given to a parameter of a configured block.</summary>
    public interface IFBParamAss
    {
        string Name { get; }

        IParamValue Val { get; set; }
    }
}
