// Stand-in of the host (IDE core) type IParamType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The type of a block parameter.</summary>
    public interface IParamType
    {

    }
}
