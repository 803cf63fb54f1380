// Stand-in of the host (IDE core) type ITicketLicense: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence of a licence ticket on the licence server.</summary>
    public interface ITicketLicense
    {
        string Name { get; }

        string Url { get; }

        int TicketLicenseId { get; }

        string TicketIdentificationExt { get; }

        bool CanBeActivated { get; }

        IList<ILicensingSystem> LicensingSystems { get; }

        IList<string> Activations { get; }
    }
}
