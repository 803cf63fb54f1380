// Stand-in of the host (IDE core) type IRTSTicketStorageService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>Keeps the runtime licence tickets until they are activated on a controller.</summary>
    public interface IRTSTicketStorageService
    {
        /// <summary>True when the ticket was stored.</summary>
        bool AddTicket(ISingleLicenseStoreTicket ticket);
    }
}
