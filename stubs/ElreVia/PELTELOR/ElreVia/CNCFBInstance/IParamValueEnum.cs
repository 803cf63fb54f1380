// Stand-in of the host (IDE core) type IParamValueEnum: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>An enumeration parameter value.</summary>
    public interface IParamValueEnum : IParamValue
    {
        short GetValue();

        IParamValue Update(short value);
    }
}
