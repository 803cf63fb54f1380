// Stand-in of the host (IDE core) type ILicenseInfo2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence that may come from a licence server, and the firm codes it may stand under.</summary>
    public interface ILicenseInfo2 : ILicenseInfo
    {
        bool AllowNetwork { get; }

        IList<uint> FirmCodes { get; }
    }
}
