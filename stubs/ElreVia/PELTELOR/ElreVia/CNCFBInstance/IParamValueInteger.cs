// Stand-in of the host (IDE core) type IParamValueInteger: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>An integer parameter value.</summary>
    public interface IParamValueInteger : IParamValue
    {
        long GetValue();

        IParamValue Update(long value);
    }
}
