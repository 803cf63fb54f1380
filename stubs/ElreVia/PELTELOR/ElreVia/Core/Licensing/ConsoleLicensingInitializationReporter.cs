// Stand-in of the host (IDE core) type ConsoleLicensingInitializationReporter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Licensing
{
    /// <summary>
    /// Licence reporter of the console tools. The stand-in licensing always refuses: every check
    /// fails; when the tool said it needs a licensed plug-in, the missing licences are written to
    /// the console. It never asks to check again, so unlicensed plug-ins stay unloaded.
    /// </summary>
    public class ConsoleLicensingInitializationReporter : ILicensingInitializationReporter
    {
        readonly bool _bUsesLicensedPlugIn;

        public ConsoleLicensingInitializationReporter(bool bUsesLicensedPlugIn)
        {
            _bUsesLicensedPlugIn = bUsesLicensedPlugIn;
        }

        public bool CheckLicense(PlugInInformation plugInInfo)
        {
            return false;
        }

        public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
        {
            if (_bUsesLicensedPlugIn)
            {
                foreach (PlugInInformation info in plugInInfos)
                    Console.WriteLine("No licence for the plug-in '{0}'.", info.Title);
            }
            return false;
        }
    }
}
