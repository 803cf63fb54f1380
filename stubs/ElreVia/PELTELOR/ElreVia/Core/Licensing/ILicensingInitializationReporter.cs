// Stand-in of the host (IDE core) type ILicensingInitializationReporter: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Licensing
{
    /// <summary>Checks the licences of the plug-ins at start and reports those missing (launcher side).</summary>
    public interface ILicensingInitializationReporter
    {
        bool CheckLicense(PlugInInformation plugInInfo);

        /// <summary>Returns true to check again, false to go on without the unlicensed plug-ins.</summary>
        bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos);
    }
}
