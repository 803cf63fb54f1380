// Stand-in of the host (IDE core) type SingleLicenseStoreTicket: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A runtime licence ticket: its id and the product it licenses.</summary>
    [TypeGuid("{9C41E7A2-5B3D-4F08-8E16-D2A7C4B95E31}")]
    internal class SingleLicenseStoreTicket : ISingleLicenseStoreTicket
    {
        public string TicketId { get; set; }

        public string ProductName { get; set; }
    }
}
