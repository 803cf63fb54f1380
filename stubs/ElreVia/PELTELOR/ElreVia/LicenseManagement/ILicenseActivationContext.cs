// Stand-in of the host (IDE core) type ILicenseActivationContext: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>What is needed to activate the licences of a ticket for one firm code.</summary>
    public interface ILicenseActivationContext
    {
        string Url { get; }

        string TicketId { get; }

        uint FirmCode { get; }

        string CodeMeterActId { get; }

        IEnumerable<int> LicenseIds { get; set; }
    }
}
