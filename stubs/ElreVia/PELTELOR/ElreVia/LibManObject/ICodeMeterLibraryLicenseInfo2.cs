// Stand-in of the host (IDE core) type ICodeMeterLibraryLicenseInfo2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library licence that other firm codes may also grant.</summary>
    public interface ICodeMeterLibraryLicenseInfo2 : ICodeMeterLibraryLicenseInfo
    {
        IEnumerable<uint> AlternativeFirmCodes { get; }
    }
}
