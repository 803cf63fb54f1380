// Stand-in of the host (IDE core) type IFdtIntegration7: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration with lazy DTMs (made when needed, removed without the device).</summary>
    public interface IFdtIntegration7 : IFdtIntegration6
    {
        void AddLazyDtm(int nProjectHandle, Guid objectGuid);

        void RemoveLazyDtm(int nProjectHandle, Guid objectGuid, bool bValidate);
    }
}
