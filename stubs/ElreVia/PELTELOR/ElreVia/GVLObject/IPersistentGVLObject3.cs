// Stand-in of the host (IDE core) type IPersistentGVLObject3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.GVLObject
{
    public interface IPersistentGVLObject3 : IPersistentGVLObject2
    {
        /// <summary>Whether the declarations differ from the stored layout.</summary>
        bool CheckIfListIsChanged();
    }
}
