// Stand-in of the host (IDE core) type IImplementationObjectFactory3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ImplementationObject
{
    public interface IImplementationObjectFactory3 : IImplementationObjectFactory2
    {
        /// <summary>Called once the POU holding the new implementation is in the project.</summary>
        void ObjectCreated(int nProjectHandle, Guid objectGuid);
    }
}
