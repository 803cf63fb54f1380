// Stand-in of the host (IDE core) type IFBConfigData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A configured function block: its name and the values given to its parameters.</summary>
    public interface IFBConfigData
    {
        string GetName();

        IEnumerable<IFBParamAss> GetParams();

        IFBConfigData Clone();
    }
}
