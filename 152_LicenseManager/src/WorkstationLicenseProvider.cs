/*
 * Lists license containers and their licenses for the workstation target, using CodeMeter.
 * GetAllContainer enumerates connected dongles, skips patch-protection dongles and, for the server
 * container kind, adds one container per known remote server. GetAllLicenses gathers the licenses
 * that installed plug-ins and libraries require, derives the firm codes to query, reads matching
 * licenses from the dongle or server, and then appends required licenses without a valid
 * counterpart. Firm codes and product codes are the keys that tie required and installed licenses
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Utilities;
using ILicenseInfo = PELTELOR.ElreVia.LicenseManagement.ILicenseInfo;
using ILicenseInfo2 = PELTELOR.ElreVia.CodeMeter.ILicenseInfo2;
using LicenseState = PELTELOR.ElreVia.LicenseManagement.LicenseState;

namespace LicenseManager
{
    /// <summary>
    /// Implementierung des ILicenseProvider Interfaces: Von der CodeMeter
    /// assembly abhängiger Code.
    /// </summary>
    [TypeGuid("{2D86593E-5F3B-4291-B3DD-AC726AAED6B6}")]
    public class WorkstationLicenseProvider : ILicenseProvider
    {
        /// <summary>
        /// Together with FIRMCODE_3S_SOFTLICENSE, identifies a patch-protection license in
        /// IsPatchProtectionDongle.
        /// </summary>
        internal static readonly UInt32 PATCHPROTECTION_PRODUCTCODE   = 13; // "Patch Protection" Produktcode
        /// <summary>
        /// Evaluates to 500 * 10000 + 304 = 5000304.
        /// </summary>
        internal static UInt32  FIRMCODE_3S_SOFTLICENSE     = (UInt32)500 * 10000 + 304; // "Software License" Firmcode, extra 500*10000 weil das bei CM so gemacht wird

        public bool AcceptsTarget(ILicenseContext context)
        {
            return context == null ? false : context.Target == LicenseTarget.Workstation;
        }

        /// <summary>
        /// Prüfen, ob auf dem Stick ein "Patch Protection" Appmasterlicense enthalten ist (=Anti-Patch-Dongle)
        /// </summary>
        /// <param name="dongleInfo"></param>
        /// <returns></returns>
        private Boolean IsPatchProtectionDongle(CodeMeterDongleInfo dongleInfo)
        {
            // Reads every license on the dongle, with no firm-code filter; one license matching
            // both codes is enough, and missing dongle info or a null license list counts as
            // unprotected.
            if (dongleInfo == null)
                return false;
            using (CodeMeterDongle dongle = CodeMeterDongle.CreateBySerialNumber(dongleInfo.SerialNumber, true))
            {
                var licenses = dongle.GetLicenses(null, false);
                if (licenses != null)
                {
                    foreach (var licenseInfo in licenses)
                    {
                        // Anti Patch-Dongle ?
                        if (licenseInfo.ProductCode == PATCHPROTECTION_PRODUCTCODE &&
                            licenseInfo.FirmCode == FIRMCODE_3S_SOFTLICENSE)
                            return true;
                    } // foreach
                    return false;
                }
            }
            return false;
        }

        public IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context)
        {
            // Workstation lists only hard dongles; every other container kind, Server included,
            // lists only soft dongles.
            Func<CodeMeterDongleInfo, Boolean> filterByRecognitionTypeExpression = null;
            if (context.Container == LicenseContainer.Workstation)
            {
                filterByRecognitionTypeExpression = (CodeMeterDongleInfo container) => container.IsHardDongle;
            }
            else
            {
                filterByRecognitionTypeExpression = (CodeMeterDongleInfo container) => !container.IsHardDongle;
            }
            // As an iterator, this runs lazily while the caller enumerates; the subsystem stays
            // open until enumeration ends or the enumerator is disposed, and each dongle is opened
            // again inside IsPatchProtectionDongle.
            using (var subSystem = new CodeMeterSubSystem(true))
            {
                var recognizedDongles = subSystem.GetConnectedDongles();
                foreach (CodeMeterDongleInfo recognizedDongle in recognizedDongles.Where(filterByRecognitionTypeExpression))
                {
                    // dongles mit patch protection nicht mehr auflisten (#19941)
                    if (!IsPatchProtectionDongle(recognizedDongle))
                        yield return new WorkstationLicenseContainer(recognizedDongle);
                }
                // Remote servers follow the local dongles only for the Server kind;
                // IPAddress.Parse throws on malformed text, which ends the enumeration.
                if (context.Container == LicenseContainer.Server)
                {
                    // bekannte RemoteServer holen
                    string[] ips = CodeMeterSubSystem.GetIpAddressesOfRemoteServers();
                    foreach (string ip in ips)
                    {
                        IPAddress remoteServerAddress = IPAddress.Parse(ip);
                        yield return new ServerLicenseContainer(remoteServerAddress);
                    }
                }
            }
        }

        public IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container)
        {
            // Required licenses are collected first because both the firm-code query and the
            // appending of open licenses depend on them.
            List<RequiredLicenseInfo> requiredLicenses = new List<RequiredLicenseInfo>();
            CollectRequiredPlugInLicenses(requiredLicenses);
            CollectRequiredLibraryLicenses(requiredLicenses);

            try
            {
                UInt32[] firmCodesToDisplay = GetFirmCodesToDisplay(container, requiredLicenses);
                List<ILicenseInfo> licenseInfoWrapper = new List<ILicenseInfo>();
                if (container is WorkstationLicenseContainer)
                {
                    using (var dongle = CodeMeterDongle.CreateBySerialNumber(container.SerialNumber, true))
                    {
                        CodeMeterLicenseInfo[] licensesCodeMeter = dongle.GetLicenses(firmCodesToDisplay, false);
                        if (licensesCodeMeter != null)
                        {
                            foreach (CodeMeterLicenseInfo licInfo in licensesCodeMeter)
                                licenseInfoWrapper.Add(new LicenseInfoWrapper(licInfo));
                        }
                    }
                }
                if (container is ServerLicenseContainer)
                {
                    // ServerLicenseContainer.SerialNumber returns the server address as text, so
                    // parsing it back gives the address to connect to.
                    using (var subSystem = new CodeMeterSubSystem(IPAddress.Parse(container.SerialNumber), true))
                    {
                        CodeMeterLicenseInfo[] licensesCodeMeter = subSystem.GetLicenses(firmCodesToDisplay);
                        if (licensesCodeMeter != null && licensesCodeMeter.Any())
                        {
                            // With requirements present, a server license is kept only if a
                            // required entry has the same firm and product code and allows network
                            // use; break adds it at most once. Example: a required firm 10,
                            // product 7 entry without network permission hides that server
                            // license, and the entry is then appended as open below.
                            if (requiredLicenses.Any())
                            {
                                foreach (var licInfo in licensesCodeMeter)
                                {
                                    foreach (RequiredLicenseInfo requiredLicInfo in requiredLicenses)
                                    {
                                        if (licInfo.FirmCode == requiredLicInfo.FirmCode &&
                                            licInfo.ProductCode == requiredLicInfo.ProductCode && requiredLicInfo.AllowNetwork)
                                        {
                                            licenseInfoWrapper.Add(new LicenseInfoWrapper(licInfo));
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (CodeMeterLicenseInfo licInfo in licensesCodeMeter)
                                    licenseInfoWrapper.Add(new LicenseInfoWrapper(licInfo));
                            }
                        }
                    }
                }

                if (requiredLicenses.Any())
                {
                    // offene lizenzen anhängen
                    foreach (var requiredLicenseInfo in requiredLicenses)
                    {
                        // An entry counts as met only by the first listed Valid license with its
                        // product code, and only if that license's firm code is in the entry's
                        // firm code list; otherwise the required info itself is added as an open
                        // license. Example: required product 7 with firm codes {10, 20} and a
                        // valid listed product 7 license with firm 30 still appends the entry.
                        var lic = licenseInfoWrapper.FirstOrDefault(x => x.ProductCode == requiredLicenseInfo.ProductCode && x.State == LicenseState.Valid);
                        if (lic == null || requiredLicenseInfo == null || !((ILicenseInfo2)requiredLicenseInfo).FirmCodes.Contains(lic.FirmCode))
                            licenseInfoWrapper.Add(new LicenseInfoWrapper(requiredLicenseInfo));
                    }
                }
                return licenseInfoWrapper;
            }
            catch (Exception ex)
            {
                // no menssage dialog if dll not found, ex.ErrorCode 201 == WIBU_ERRORCODE_FILE_NOT_FOUND
                CodeMeterException cmException = ex as CodeMeterException;
                // Apart from error 201, which is rethrown, every exception is shown and null is
                // returned instead of a list, so callers must handle null.
                if (cmException != null && cmException.ErrorCode == 201)
                    throw ex;

                // list all exception IDs individually
                APEnvironment.MessageService.Error(ex.Message, "ExceptionOnGetAllLicenses");
                return null;
            }
        }

        /// <summary>
        /// Returns, without duplicates, the required licenses' firm codes (primary plus
        /// ILicenseInfo2 alternatives) together with the firm codes of licenses on the container
        /// that have IsAPLicense set; the array is not sorted.
        /// </summary>
        private uint[] GetFirmCodesToDisplay(ILicenseContainer container, IList<RequiredLicenseInfo> requiredLicenses)
        {
            // Zunächst sammeln wir alle bekannten Firmcodes aus requiredLicenses.
            var firmCodeSet = new HashSet<uint>();
            // Danach fügen wir noch die Firmcodes der Anwendungslizenzen hinzu.
            uint[] firmCodesToDisplay;
            if (requiredLicenses != null)
            {
                foreach (PELTELOR.ElreVia.CodeMeter.ILicenseInfo licenseInfo in requiredLicenses)
                {
                    firmCodeSet.Add(licenseInfo.FirmCode);
                    if (licenseInfo is ILicenseInfo2)
                        firmCodeSet.AddRange(((ILicenseInfo2) licenseInfo).FirmCodes);
                }
            }
            if (container is WorkstationLicenseContainer)
            {
                using (var dongle = CodeMeterDongle.CreateBySerialNumber(container.SerialNumber, true))
                {
                    // A null filter reads all licenses, so application licenses of any firm code
                    // are found; the server branch does the same.
                    CodeMeterLicenseInfo[] licensesCodeMeter = dongle.GetLicenses(null, false);
                    if (licensesCodeMeter != null)
                    {
                        foreach (CodeMeterLicenseInfo licInfo in licensesCodeMeter)
                        {
                            if (licInfo.IsAPLicense)
                                firmCodeSet.Add(licInfo.FirmCode);
                        }
                    }
                }
            }
            if (container is ServerLicenseContainer)
            {
                using (var subSystem = new CodeMeterSubSystem(IPAddress.Parse(container.SerialNumber), true))
                {
                    CodeMeterLicenseInfo[] licensesCodeMeter = subSystem.GetLicenses(null);
                    if (licensesCodeMeter != null)
                    {
                        foreach (CodeMeterLicenseInfo licInfo in licensesCodeMeter)
                        {
                            if (licInfo.IsAPLicense)
                                firmCodeSet.Add(licInfo.FirmCode);
                        }
                    }
                }
            }

            firmCodesToDisplay = new uint[firmCodeSet.Count];
            firmCodeSet.CopyTo(firmCodesToDisplay);

            return firmCodesToDisplay;
        }

        /// <summary>
        /// Sammeln aller RequiredLicenses von PlugIns
        /// </summary>
        /// <param name="list"></param>
        private static void CollectRequiredPlugInLicenses(List<RequiredLicenseInfo> list)
        {
            // A plug-in version whose LicenseProtectionData is missing, empty or not tagged
            // CodeMeter in element 0 adds nothing.
            foreach (var plugInGuid in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
            {
                foreach (var plugInVersion in ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid))
                {
                    var plugInName = new PlugInName(plugInGuid, plugInVersion);
                    var plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
                    if (plugInInfo?.LicenseProtectionData == null || plugInInfo.LicenseProtectionData.Length == 0)
                        continue;
                    if (plugInInfo.LicenseProtectionData[0] != "CodeMeter")
                        continue;
                    try
                    {
                        // Layout read here: [1] firm code, [2] product code, [3] URL, [4] mail,
                        // [5] onward flags. Too few elements or non-numeric codes throw, and the
                        // empty catch skips this version silently.
                        UInt32 firmCode = UInt32.Parse(plugInInfo.LicenseProtectionData[1]);
                        UInt32 productCode = UInt32.Parse(plugInInfo.LicenseProtectionData[2]);
                        String licActivationUrl = plugInInfo.LicenseProtectionData[3];
                        String licActivationMail = plugInInfo.LicenseProtectionData[4];

                        List<UInt32> firmCodes = new List<uint>();
                        firmCodes.Add(firmCode);

                        // CodeMeter-tagged alternative data replaces product code, URL and mail
                        // but keeps the primary firm code; its element [1] is a comma list of
                        // extra firm codes, and unparsable entries are dropped. Example: "10,x,20"
                        // adds 10 and 20.
                        if (plugInInfo?.AlternativeLicenseProtectionData != null && plugInInfo.AlternativeLicenseProtectionData.Length != 0 &&
                            plugInInfo.AlternativeLicenseProtectionData[0] == "CodeMeter")
                        {
                            productCode = UInt32.Parse(plugInInfo.AlternativeLicenseProtectionData[2]);
                            licActivationUrl = plugInInfo.AlternativeLicenseProtectionData[3];
                            licActivationMail = plugInInfo.AlternativeLicenseProtectionData[4];
                            foreach (String alternativeFirmCode in plugInInfo.AlternativeLicenseProtectionData[1].Split(','))
                            {
                                uint tempFirmCode;
                                if (uint.TryParse(alternativeFirmCode, out tempFirmCode))
                                {
                                    firmCodes.Add(tempFirmCode);
                                }
                            }
                        }

                        bool allowNetwork = false;
                        // Only the primary data is scanned for AllowNetwork, by exact
                        // case-sensitive match at any position from 5 on.
                        for (int i = 5; i < plugInInfo.LicenseProtectionData.Length; i++)
                        {
                            if (plugInInfo.LicenseProtectionData[i].Equals("AllowNetwork"))
                                allowNetwork = true;
                        }

                        var uniqueFirmCodes = new HashSet<uint>(firmCodes);
                        list.Add(new RequiredLicenseInfo(firmCode, uniqueFirmCodes.ToList(), productCode, plugInInfo.Title, plugInInfo.Description, plugInInfo.Company, licActivationUrl, licActivationMail, allowNetwork));
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Sammeln aller RequiredLicenses von Libraries
        /// </summary>
        private static void CollectRequiredLibraryLicenses(List<RequiredLicenseInfo> list)
        {
            // Without a library manager only plug-in requirements remain.
            IManagedLibraryManager libraryMgr = APEnvironment.TryCreateManagedLibraryMgr();
            if (libraryMgr == null)
                return;
            foreach (IManagedLibrary library in libraryMgr.GetAllLibraries(false))
            {
                // Only libraries implementing IManagedLibrary5 whose RequiredLicenseInfo is
                // CodeMeter-based add a requirement.
                ICodeMeterLibraryLicenseInfo licInfo = library is IManagedLibrary5 ? ((IManagedLibrary5)library).RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo : null;
                if (licInfo != null)
                {
                    string ActivationTitle = string.Format("{0}, {1}", library.Title, library.Version);
                    string ActivationDescription = GetProjectInfoValue(library, "Description");
                    string ActivationCompany = library.Company;

                    var firmCodeList = new List<UInt32>();
                    firmCodeList.Add(licInfo.FirmCode);
                    var licInfoV2 = licInfo as ICodeMeterLibraryLicenseInfo2;
                    if (licInfoV2?.AlternativeFirmCodes != null)
                    {
                        firmCodeList.AddRange(licInfoV2.AlternativeFirmCodes);
                    }

                    var uniqueFirmCodes = new HashSet<uint>(firmCodeList);
                    // Unlike plug-in requirements, library requirements always pass false for
                    // network use.
                    list.Add(new RequiredLicenseInfo(licInfo.FirmCode, uniqueFirmCodes.ToList(), licInfo.ProductCode, ActivationTitle, ActivationDescription, ActivationCompany, licInfo.ActivationUrl, licInfo.ActivationMail, false));
                }
            }
        }

        private static string GetProjectInfoValue(IManagedLibrary library, string key)
        {
            // Returns the value's text when ProjectInfo exists and ContainsValue(key) holds;
            // otherwise an empty string.
            if (library.ProjectInfo != null && library.ProjectInfo.ContainsValue(key))
                return library.ProjectInfo.GetValue(key).ToString();
            else
                return String.Empty;
        }
    }
}
