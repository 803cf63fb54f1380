// Stand-in of the host (IDE core) type ILicensingSystem: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>The firm code a licence of a ticket is activated under, and its activation schemes.</summary>
    public interface ILicensingSystem
    {
        uint FirmCode { get; }

        IList<IActivationScheme> ActivationSchemes { get; }
    }
}
