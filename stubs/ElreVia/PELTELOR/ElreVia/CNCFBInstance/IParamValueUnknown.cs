// Stand-in of the host (IDE core) type IParamValueUnknown: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A parameter value of a type the editor doesn't know: its text.</summary>
    public interface IParamValueUnknown : IParamValue
    {
        string GetValue();
    }
}
