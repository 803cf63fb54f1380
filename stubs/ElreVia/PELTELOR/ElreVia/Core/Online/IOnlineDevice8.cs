// Stand-in of the host (IDE core) type IOnlineDevice8: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice8 : IOnlineDevice7, IOnlineDevice5
    {
        /// <summary>The state of a service request begun on the device (status 0: done without error).</summary>
        void GetServiceStatus(IAsyncResult asyncResult, out int nServiceStatus, out byte nServiceType, out int dwReserved, out int nUserReserved);
    }
}
