// Stand-in of the host (IDE core) type IParamValueBitSet: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A bit set parameter value.</summary>
    public interface IParamValueBitSet : IParamValue
    {
        int GetValue();

        IParamValue Update(int value);
    }
}
