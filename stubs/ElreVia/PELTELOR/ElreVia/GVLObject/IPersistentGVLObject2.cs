// Stand-in of the host (IDE core) type IPersistentGVLObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IPersistentGVLObject2 : IPersistentGVLObject
    {
        /// <summary>Clears the stored layout of the list.</summary>
        void CleanList();
    }
}
