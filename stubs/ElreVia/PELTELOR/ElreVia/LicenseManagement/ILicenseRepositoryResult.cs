// Stand-in of the host (IDE core) type ILicenseRepositoryResult: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>The licences chosen from a licence repository: the ticket and the licence ids.</summary>
    public interface ILicenseRepositoryResult
    {
        string TicketId { get; }

        bool MixedTicket { get; }

        IEnumerable<uint> FirmCodes { get; }

        IEnumerable<int> SelectedLicenseIds { get; }

        IEnumerable<int> UnselectedLicenseIds { get; }
    }
}
