/*
 * Checks plug-in license data against a CodeMeter dongle and reports plug-ins whose licenses are
 * missing. CheckLicense tries the primary and then the alternative protection data through
 * _CheckLicense. ReportMissingLicenses turns the given plug-ins into RequiredLicenseInfo entries
 * and passes them to the overridable ReportMissingLicences. Its true or false result is decided by
 * a dialog in the base class, by a console retry loop, or by returning false silently.
 * CmdLineHelper separately checks that the handleUrl option is last on the raw command line.
 */
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PelreLin.FenlaRex.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace PelreLin.FenlaRex
{
    internal class LicensingInitializationReporter :
        PELTELOR.ElreVia.Core.Licensing.ILicensingInitializationReporter2
    {
        /// <summary>
        /// Returns true as soon as either data set passes, so the alternative data is only
        /// consulted when the primary is not CodeMeter or fails.
        /// </summary>
        public bool CheckLicense(PlugInInformation plugInInfo)
        {
            if (plugInInfo == null)
                throw new ArgumentNullException("plugInInfo");
            // A null primary array is rejected, while a null alternative array is simply skipped
            // further down.
            if (plugInInfo.LicenseProtectionData == null)
                throw new ArgumentNullException("plugInInfo.LicenseProtectionData");

            if ((plugInInfo.LicenseProtectionData.Length > 0)
                    && (plugInInfo.LicenseProtectionData[0] == "CodeMeter"))
            {
                if (_CheckLicense(plugInInfo.LicenseProtectionData))
                    return true;
            }

            if ((plugInInfo.AlternativeLicenseProtectionData != null)
                    && ((plugInInfo.AlternativeLicenseProtectionData.Length > 0)
                    && (plugInInfo.AlternativeLicenseProtectionData[0] == "CodeMeter")))
            {
                return _CheckLicense(plugInInfo.AlternativeLicenseProtectionData);
            }

            return false;
        }

        /// <summary>
        /// The expected layout is [0] scheme, [1] comma-separated product codes, [2] version, and
        /// from [5] on optional flags. For example,
        /// {"CodeMeter","100,200","3","t","d","AllowNetwork"} yields codes 100 and 200, version 3,
        /// and network access allowed.
        /// </summary>
        private bool _CheckLicense(string[] licenseProtectionData)
        {
            try
            {
                string[] validProductCodes = licenseProtectionData[1].Split(
                    new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // A missing or non-numeric version field throws here and ends in the catch, which
                // returns false.
                uint version = uint.Parse(licenseProtectionData[2]);
                bool bAllowNetwork = false;

                for (int i = 5; i < licenseProtectionData.Length; i++)
                    if (licenseProtectionData[i].Equals("AllowNetwork"))
                        bAllowNetwork = true;

                IList<uint> productCodesList = new List<uint>();

                foreach (string strProductCode in validProductCodes)
                {
                    uint nProductCode;
                    // Product codes that are not numeric are dropped silently rather than failing
                    // the whole check.
                    if (uint.TryParse(strProductCode, out nProductCode))
                        productCodesList.Add(nProductCode);
                }

                // Success means only that the lookup returned without throwing. The dongle is
                // disposed right away because just its presence matters.
                using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(
                        productCodesList, version, bAllowNetwork, false))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos)
        {
            List<RequiredLicenseInfo> missingLicenses = new List<RequiredLicenseInfo>();

            if (plugInInfos != null)
            {
                foreach (PlugInInformation plugInInfo in plugInInfos)
                {
                    // Plug-ins with empty protection data add no entry at all.
                    if (plugInInfo.LicenseProtectionData.Length > 0)
                    {
                        if (plugInInfo.LicenseProtectionData[0] == "CodeMeter")
                        {
                            try
                            {
                                // Field 1 is parsed as a single number here. A comma-separated
                                // list fails to parse, so that plug-in is left out by the catch.
                                uint nProductCode = uint.Parse(plugInInfo.LicenseProtectionData[1]);
                                uint nVersion = uint.Parse(plugInInfo.LicenseProtectionData[2]);
                                string Type = plugInInfo.LicenseProtectionData[3];
                                string Detailed = plugInInfo.LicenseProtectionData[4];

                                missingLicenses.Add(new RequiredLicenseInfo(nProductCode, nVersion,
                                    plugInInfo.Title, plugInInfo.Description, plugInInfo.Company,
                                    Type, Detailed, false));
                            }
                            catch
                            {
                                // Hopefully a license problem of plug-ins designed for other license schemes.
                            }
                        }
                        else
                        {
                            // Plug-ins using another scheme are still listed, with product and
                            // version 0, and the scheme name is put into the description.
                            missingLicenses.Add(new RequiredLicenseInfo(0, 0, plugInInfo.Title,
                                string.Format(Resources.UnknownLicenseSchemeX0,
                                    plugInInfo.LicenseProtectionData[0], plugInInfo.Description),
                                plugInInfo.Company, "", "", false));
                        }
                    }
                }
            }

            return ReportMissingLicences(missingLicenses);
        }

        #region ILicensingInitializationReporter

        /// <summary>
        /// Returns true to ask for a retry and false to continue without the license.
        /// </summary>
        protected virtual bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
        {
            MissingLicenseDialog dialog = new MissingLicenseDialog();
            dialog.ShowInTaskbar = true;
            dialog.ShowIcon = true;
            // The reporter's Usage is mapped to the dialog's enum by member name, so both enums
            // need matching names or Enum.Parse throws.
            dialog.Initialize(missingLicenses,
                (MissingLicenseDialogUsage)Enum.Parse(typeof(MissingLicenseDialogUsage), Usage.ToString()));
            dialog.ShowDialog();
            switch (dialog.Result)
            {
                case MissingLicenseDialogResult.Retry:
                    return true;
                case MissingLicenseDialogResult.Ignore:
                    return false;
                case MissingLicenseDialogResult.Cancel:
                default:
                    // Cancel and any unexpected result end the whole process with exit code 1.
                    Environment.Exit(1);
                    return false; // not reached
            }
        }

        public PELTELOR.ElreVia.Core.Licensing.ReporterUsage Usage { get; set; }

        #endregion
    }

    /// <summary>
    /// Used when no window can be shown: it writes the missing licenses to standard error and
    /// retries automatically.
    /// </summary>
    internal class NoUiLicensingInitializationReporter : LicensingInitializationReporter
    {
        /// <summary>
        /// Static, so the retry count is shared by every instance and survives between calls.
        /// </summary>
        static int s_nCounter;
        protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
        {
            foreach (var l in missingLicenses)
                Console.Error.WriteLine(l.ToString());

            // Calls one to five sleep and return true, raising the count to 5. The sixth call
            // resets the count and exits with code 1.
            if (s_nCounter >= 5)
            {
                s_nCounter = 0;
                Environment.Exit(1);
                return false;
            }

            // The half-second pause spaces out the retries that the true result requests.
            Thread.Sleep(500);
            s_nCounter++;
            return true;
        }
    }

    /// <summary>
    /// Reports nothing and always returns false, the same outcome as choosing Ignore in the dialog.
    /// </summary>
    internal class SkipUnlicensedPluginsLicensingInitializationReporter : LicensingInitializationReporter
    {
        protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
        {
            bool bUseTrialMode = false;
            return bUseTrialMode;
        }
    }

    internal static class CmdLineHelper
    {
        public const string CMDLINE_OPTION_HANDLE_URL = "handleUrl";

        /// <summary>
        /// Returns an error message if -handleUrl is not the last command line option, otherwise null.
        /// </summary>
        public static string CheckPositionOfHandleUrl(PELTELOR.ElreVia.Utilities.CommandLine currentCmdLine)
        {
            string handleUrl = currentCmdLine.GetOptionValue(CMDLINE_OPTION_HANDLE_URL);
            if (handleUrl != null)
            {
                string cmdLine = Environment.CommandLine;
                // Positions come from the raw process command line, not from the parsed arguments,
                // and matching ignores case.
                int handleUrlPos = cmdLine.IndexOf(CMDLINE_OPTION_HANDLE_URL,
                    StringComparison.OrdinalIgnoreCase);


                // handleUrl itself sits at handleUrlPos, which is not greater than itself, so its
                // own entry never trips the check.
                bool bAnyAfterHandleUrl =
                    AnyAfterHandleUrl(cmdLine, handleUrlPos, currentCmdLine.Subjects)
                    || AnyAfterHandleUrl(cmdLine, handleUrlPos, currentCmdLine.Switches)
                    || AnyAfterHandleUrl(cmdLine, handleUrlPos, currentCmdLine.Options);

                if (bAnyAfterHandleUrl)
                {
                    return Resources.OptionHandleUrlCanOnlyBeTheLastCmdLineArgument;
                }
            }

            return null;
        }

        private static bool AnyAfterHandleUrl(string cmdLine, int handleUrlPos, string[] argNames)
        {
            if ((argNames != null) && (argNames.Length > 0))
            {
                foreach (var arg in argNames)
                {
                    // Only the first case-insensitive occurrence of each name counts. A name that
                    // is absent gives -1 and never counts as later.
                    int pos = cmdLine.IndexOf(arg, StringComparison.OrdinalIgnoreCase);
                    if (pos > handleUrlPos)
                        return true;
                }
            }
            return false;
        }
    }
}
