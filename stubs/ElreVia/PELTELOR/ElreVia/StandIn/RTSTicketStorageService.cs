// Stand-in of the host (IDE core) type RTSTicketStorageService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The runtime licence ticket store of the stand-in host. Licensing always refuses here, so no
    /// ticket is ever stored.
    /// </summary>
    [TypeGuid("{2B8F6D14-A37E-4C95-B1D0-6E4F8A2C7359}")]
    internal class RTSTicketStorageService : IRTSTicketStorageService
    {
        public bool AddTicket(ISingleLicenseStoreTicket ticket)
        {
            return false;
        }
    }
}
