// Missing file of this part (not shipped), written for this build from its caller (Program.InitializeComponentManager).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;

namespace MasterTool.ElreviaLicensing
{
    /// <summary>
    /// Checks the licence of each licence-protected plug-in while the plug-in cache is read: the protection data
    /// names a dongle ("CodeMeter", firm code, product code, ..., "AllowNetwork"); a plug-in is licensed when its
    /// dongle is found. The stand-in licensing finds none, so every protected plug-in is refused and left out.
    /// </summary>
    public class LicensingInitializationReporter : ILicensingInitializationReporter2, ILicensingInitializationReporter
    {
        public ReporterUsage Usage { get; set; }

        public bool CheckLicense(PlugInInformation plugInInfo)
        {
            if (plugInInfo == null)
                throw new ArgumentNullException(nameof(plugInInfo));
            string[] data = plugInInfo.LicenseProtectionData;
            if (data == null || data.Length < 3 || data[0] != "CodeMeter")
                return false;
            if (!uint.TryParse(data[1], out uint firmCode) || !uint.TryParse(data[2], out uint productCode))
                return false;
            bool allowNetwork = Array.IndexOf(data, "AllowNetwork", 3) >= 0;
            try
            {
                using (CodeMeterDongle.FindByProductCode(firmCode, productCode, allowNetwork, false))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Nothing to ask again: the program goes on without the refused plug-ins.</summary>
        public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
        {
            foreach (PlugInInformation info in plugInInfos)
                Console.Error.WriteLine("No licence: {0} is not loaded.", info.Title);
            return false;
        }
    }
}
