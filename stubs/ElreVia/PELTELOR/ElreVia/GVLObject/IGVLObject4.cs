// Stand-in of the host (IDE core) type IGVLObject4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject4 : IGVLObject3
    {
    }
}
