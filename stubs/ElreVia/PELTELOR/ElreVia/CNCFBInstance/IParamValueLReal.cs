// Stand-in of the host (IDE core) type IParamValueLReal: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A floating point parameter value.</summary>
    public interface IParamValueLReal : IParamValue
    {
        double GetValue();

        /// <summary>A value of the same type holding the new value.</summary>
        IParamValue Update(double value);
    }
}
