// Stand-in of the host (IDE core) type IGVLObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IGVLObject2 : IGVLObject
    {
        /// <summary>Brings the list and its linked file together (reads or writes the file, as the link says); the host does it before a compile.</summary>
        void UpdateFileLink();
    }
}
