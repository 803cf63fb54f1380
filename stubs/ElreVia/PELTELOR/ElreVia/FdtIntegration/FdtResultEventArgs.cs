// Stand-in of the host (IDE core) type FdtResultEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The device object whose DTM finished an operation, and whether it succeeded.</summary>
    public class FdtResultEventArgs : FdtEventArgs
    {
        public FdtResultEventArgs(int nProjectHandle, Guid objectGuid, bool bSuccess)
            : base(nProjectHandle, objectGuid)
        {
            Success = bSuccess;
        }

        public bool Success { get; private set; }
    }
}
