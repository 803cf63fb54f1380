// Stand-in of the host (IDE core) type IFdtIntegration3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration told about devices plugged into and taken out of slots.</summary>
    public interface IFdtIntegration3 : IFdtIntegration2
    {
        void NotifySlotPlugged(int nProjectHandle, Guid objectGuid);

        void NotifySlotUnplugged(int nProjectHandle, Guid objectGuid);

        bool ValidateSlotUnplugging(int nProjectHandle, Guid objectGuid);
    }
}
