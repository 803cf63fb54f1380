// Stand-in of the host (IDE core) type IGVLObject4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject4 : IGVLObject3
    {
        /// <summary>Whether the list takes the 'subsequent' attribute (219: lists of a redundant application).</summary>
        bool AddAttributeSubsequent { get; set; }
    }
}
