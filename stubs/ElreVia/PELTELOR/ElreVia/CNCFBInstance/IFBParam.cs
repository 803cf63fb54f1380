// Stand-in of the host (IDE core) type IFBParam: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A parameter of a function block.</summary>
    public interface IFBParam
    {
        string GetName();

        string GetDescription();

        IParamType GetParamType();
    }
}
