// Stand-in of the host (IDE core) type ISingleLicenseStoreTicket: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A runtime licence ticket bought in the store, to be put on a controller.</summary>
    public interface ISingleLicenseStoreTicket
    {
        string TicketId { get; set; }

        string ProductName { get; set; }
    }
}
