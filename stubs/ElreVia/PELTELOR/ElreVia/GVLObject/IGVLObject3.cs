// Stand-in of the host (IDE core) type IGVLObject3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject3 : IGVLObject2
    {
        /// <summary>Whether the list is a parameter list.</summary>
        bool ParameterList { get; set; }
    }
}
