// Stand-in of the host (IDE core) type IFBMetaData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The description of a function block: name, text, parameters.</summary>
    public interface IFBMetaData
    {
        string GetName();

        string GetDescription();

        IEnumerable<IFBParam> GetParameters();
    }
}
