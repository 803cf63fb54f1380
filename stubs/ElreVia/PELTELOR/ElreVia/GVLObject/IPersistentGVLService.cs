// Stand-in of the host (IDE core) type IPersistentGVLService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>Tells how the persistent variables of an application are kept.</summary>
    public interface IPersistentGVLService
    {
        /// <summary>Whether the application (by its object guid) keeps its persistent variables in the new mode.</summary>
        bool IsNewMode(Guid applicationObjectGuid);
    }
}
