namespace ALDARIO.Combivis.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;

    using ALDARIO.Combivis.Options.Base;
    using static ALDARIO.Combivis.Options.OptionAccess;
    using ALDARIO.Combivis.Utilities.Properties;

    using Aldario.Common.NFOCodec;
    using Aldario.Common.XmlUtilities;

    using Microsoft.Win32;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Collection of common and central COMBIVIS 6 functions and flags
    /// </summary>
    [TypeGuid("{B5D4F2AF-9715-4F99-8314-D500B2E63566}")]
    class ALDARIOCommon : IKEBCommon
    {
        #region fields
        /// <summary>
        /// The studio profile counts as enabled when this plug-in Guid is listed among the profile
        /// entries.
        /// </summary>
        readonly Guid GUID_StudioExtensionsPlugIn = new Guid("{FDFB289D-0223-4F68-B4EE-B8C9CEF177FB}");

        bool _studioProfileEnabled;

        bool _studioProfileEnabledValid;

        CultureInfo _effectiveUICulture;

        string _combivisVersionString;

        string _elreviaVersionString;

        string _versionDisplayString;
        #endregion fields

        public bool StudioProfileEnabled
        {
            get
            {
                // Evaluated once and cached; if reading the profile throws, the flag stays false
                // and is still marked valid, so it is never retried.
                if (!_studioProfileEnabledValid)
                {
                    try
                    {
                        _studioProfileEnabled = new List<Guid>(APEnvironment.Profile.GetEntries()).Contains(GUID_StudioExtensionsPlugIn);
                    }
                    catch (Exception)
                    {
                        // nixun
                    }

                    _studioProfileEnabledValid = true;
                }

                return _studioProfileEnabled;
            }
        }

        #region IKEBCommon Members
        public string GetElreViaProjectDir()
        {
            // Throws if there is no primary project or its path is null.
            FileInfo fileInfo = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);
            return fileInfo.Directory.FullName;
        }

        /// <summary>
        /// Returns the path, where the combivis exe is located.
        /// </summary>
        [SuppressMessage("Performance Warnings", "CA1822:Member als statisch markieren", Justification = "<Ausstehend>"), SuppressMessage(
            "StyleCop.CSharp.SpacingRules", 
            "SA1009:ClosingParenthesisMustBeSpacedCorrectly", 
            Justification = "Reviewed. Suppression is OK here.")]
        public string ElreViaExeDirectory
        {
            get
            {
                String dir = Application.StartupPath;
                return dir;
            }
        }

        public string ALDARIOAdditionalsPath
        {
            get
            {
                DirectoryInfo exeDir = new DirectoryInfo(ElreViaExeDirectory);
                // Two levels above the executable folder, e.g. an exe in "X\Y\Common" gives
                // "X\ALDARIO"; Parent is null at a drive root and this then throws.
                var additionalsPath = Path.Combine(exeDir.Parent.Parent.FullName, "ALDARIO");
                return additionalsPath;
            }
        }

        public string GetNFORegisteredCustomer()
        {
            return NFODecode.DecodeNfo(Path.Combine(ALDARIOAdditionalsPath, "Customer.nfo"));
        }

        public bool IsOperatorAddress(int address)
        {
            // Bit 7 marks an operator address, e.g. 0x85 gives true and 0x05 gives false.
            return ((address & 0x80) == 0x80);
        }

        public bool IdentifierIsIECCompatible(string identifier)
        {
            IScanner scanner = APEnvironment.LanguageModelManager.CreateScanner(identifier, true, true, true, true);
            IToken token;

            // First check, wether scanner returns an identifier
            if (scanner.GetNext(out token) != TokenType.Identifier)
                return false;

            // Then check, wether the scanned identifier is the only part of the string
            if (scanner.GetNext(out token) != TokenType.Eof)
                return false;

            // Exactly one identifier token followed by end of input; "a b" or "1a" are rejected.
            return true;
        }

        public string GetLicenseOrRegistrationCustomerName()
        {
            var customerName = ALDARIO.Security.Licensing.ALDARIO_LicenseChecker.SINGLETON.GetLicensedCustomer("CV_FULL");

            //// if there is no CombiVis full license, fall back to CombiVis base license
            if (string.IsNullOrEmpty(customerName) && !ALDARIOUtilities.Common.StudioProfileEnabled)
            {
                customerName = ALDARIO.Security.Licensing.ALDARIO_LicenseChecker.SINGLETON.GetLicensedCustomer("CV_BASE");
            }

            // if there is no CombiVis base/full license, fall back to CombiVis registration
            if (string.IsNullOrEmpty(customerName) && !ALDARIOUtilities.Common.StudioProfileEnabled)
            {
                customerName = GetNFORegisteredCustomer();
            }

            return customerName;
        }

        public CultureInfo EffectiveUICulture
        {
            get
            {
                // Cached on first use, so a later culture change is not picked up.
                if (null == _effectiveUICulture)
                {
                    if (APEnvironment.SameStartupCultureAsOS)
                    {
                        _effectiveUICulture = CultureInfo.CurrentCulture;
                    }
                    else
                    {
                        _effectiveUICulture = APEnvironment.EffectiveCulture;
                    }
                }

                return _effectiveUICulture;
            }
        }


        public string COMBIVISVersionString
        {
            get
            {
                // Cached only once non-empty; "(unknown)" is non-empty, so a missing registry
                // value is also cached.
                if (string.IsNullOrEmpty(_combivisVersionString))
                {
                    // input sample: "6.5.0.114_3.5.11.30"
                    // output:       "6.5.0.114"
                    var fullVersion = getFullVersionString();
                    var splitVersion = splitFullVersion(fullVersion);
                    var combivisVersion = getCombivisVersionFromSplitFullVersion(splitVersion);
                    _combivisVersionString = combivisVersion;
                }

                return _combivisVersionString;
            }
        }


        public string ELREVIAVersionString
        {
            get
            {
                if (string.IsNullOrEmpty(_elreviaVersionString))
                {
                    // input sample: "6.5.0.114_3.5.11.30"
                    // output:       "3.5.11.30"
                    var fullVersion = getFullVersionString();
                    var splitVersion = splitFullVersion(fullVersion);
                    var elreviaVersion = getElreviaVersionFromSplitFullVersion(splitVersion);
                    _elreviaVersionString = elreviaVersion;
                }

                return _elreviaVersionString;
            }
        }


        public string VersionDisplayString
        {
            get
            {
                if (string.IsNullOrEmpty(_versionDisplayString))
                {
                    var vDSB = new StringBuilder();

                    var cVMajMin = COMBIVISVersionString.Split('.');
                    if (cVMajMin.Length >= 4)
                        vDSB.AppendFormat("{0}.{1}.{2} Build {3}", cVMajMin[0], cVMajMin[1], cVMajMin[2], cVMajMin[3]);
                    else
                        vDSB.Append(COMBIVISVersionString);

                    // The core version is appended only in the studio profile.
                    if (StudioProfileEnabled)
                    {
                        vDSB.AppendFormat(" ({0}: {1})", Properties.Resources.rsCoreVersion, ELREVIAVersionString);
                    }

                    // Cached on first build, so the StudioProfileEnabled value at that moment is
                    // kept.
                    _versionDisplayString = vDSB.ToString();
                }

                return _versionDisplayString;
            }
        }


        private string getFullVersionString()
        {
            try
            {
                // Each missing key level yields null through the null-conditional chain instead of
                // throwing.
                using (RegistryKey subKey =
                    Registry
                        .LocalMachine
                        .OpenSubKey("Software")
                        ?.OpenSubKey("ALDARIO")
                        ?.OpenSubKey("COMBIVIS6")
                        ?.OpenSubKey("InstalledVersion"))
                {
                    if (subKey != null)
                        return subKey.GetValue("Version") as string;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Splits the "full version" returned by registry query into sub-strings,
        /// and does a couple of sanity checks.
        /// </summary>
        /// <param name="fullVersion">The "full version" returned by registry query.</param>
        /// <returns>All (underscore-separated) components of the "full version"</returns>
        /// <remarks>
        /// If <paramref name="fullVersion"/> is null, an empty sequence is returned.
        /// </remarks>
        private string[] splitFullVersion(string fullVersion)
        {
            var fullVersionString = fullVersion ?? string.Empty;
            var combivisVersionToElreviaVersionSeparator = new[] { '_' };
            // A string with no underscore gives one element, so the second getter returns
            // "(unknown)"; an empty string gives one empty element and the first getter returns
            // "".
            var splitFullVersion = fullVersionString.Split(combivisVersionToElreviaVersionSeparator);
            return splitFullVersion;
        }


        /// <summary>
        /// Checks for the length of the sequence being at least two.
        /// If not, returns "(unknown)".
        /// </summary>
        /// <param name="splitFullVersion">The sequence of the (underscore-separated) components of the "full version" string.</param>
        /// <returns>The second (index=1) element of <paramref name="splitFullVersion"/>, if the sequence has at least two elements; otherwise "(unknown)".</returns>
        private string getElreviaVersionFromSplitFullVersion(IReadOnlyList<string> splitFullVersion)
        {
            var elreviaVersion = "(unknown)";
            if (null != splitFullVersion && splitFullVersion.Count >= 2)
            {
                elreviaVersion = splitFullVersion[1];
            }

            return elreviaVersion;
        }


        /// <summary>
        /// Checks for the length of the sequence being at least one.
        /// If not, returns "(unknown)".
        /// </summary>
        /// <param name="splitFullVersion">The sequence of the (underscore-separated) components of the "full version" string.</param>
        /// <returns>The first (index=0) element of <paramref name="splitFullVersion"/>, if the sequence has at least one element; otherwise "(unknown)".</returns>
        private string getCombivisVersionFromSplitFullVersion(IReadOnlyList<string> splitFullVersion)
        {
            var combivisVersion = "(unknown)";
            if (null != splitFullVersion && splitFullVersion.Count >= 1)
            {
                combivisVersion = splitFullVersion[0];
            }

            return combivisVersion;
        }

        #endregion IKEBCommon Members
    }
}
