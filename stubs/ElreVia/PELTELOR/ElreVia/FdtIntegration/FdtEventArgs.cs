// Stand-in of the host (IDE core) type FdtEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The device object (of a project) whose DTM an event of the FDT integration is about.</summary>
    public class FdtEventArgs : EventArgs
    {
        public FdtEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
