// Stand-in of the host (IDE core) type ITicketInformation: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>What the licence server says of a licence ticket.</summary>
    public interface ITicketInformation
    {
        bool TempBlocked { get; }

        IList<ITicketLicense> TicketLicenses { get; }
    }
}
