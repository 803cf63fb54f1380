/*
 * Answers two kinds of diagnosis lookup. For a device identity and numeric error id, it renders
 * the id into the device family's error-code text and returns the message of the first matching
 * entry. For a module status bit set, it builds a message from resource strings chosen in a fixed
 * priority order. Entries arrive by JSON deserialization into _diagnosisInfoList, or through the
 * second constructor with an optional language id and translator. When those two are absent, the
 * translator comes from APEnvironment and the language from the component manager's effective
 * culture. EtherCAT slave codes first consult ReadPdoConfigProvider and EthercatMessageParser
 * before the default form is used.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// A diagnosis database holding all diagnosis entries
    /// </summary>
    internal class DiagnosisDB : IDiagnosisDB
    {
        public const string DIAGNOSIS_MAIN = "diagnosis";

        /// <summary>
        /// Newtonsoft fills this internal field from the top-level "diagnosis" array because of the
        /// JsonProperty attribute. DiagnosisDbProvider appends PDO entries to it after loading.
        /// </summary>
        [JsonProperty(DIAGNOSIS_MAIN)]
        internal List<DiagnosisInfo> _diagnosisInfoList;
        private IDeviceTypeTranslater _deviceTypeTranslater;

        private string _languageId;

        /// <summary>
        /// Used by deserialization. The fields stay null, and the translator and language id are
        /// resolved lazily through their properties.
        /// </summary>
        public DiagnosisDB()
        {
            
        }

        public DiagnosisDB(List<DiagnosisInfo> diagnosisInfoList,
                           string languageId = null,
                           IDeviceTypeTranslater deviceTypeTranslater = null)
            : this()
        {
            _diagnosisInfoList = diagnosisInfoList;
            _languageId = languageId;
            _deviceTypeTranslater = deviceTypeTranslater;
        }

        #region Implement for IDiagnosisDB
        public IDiagnosisMessage GetDiagnosisMessage(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId, long errorId)
        {
            // An entry's category must equal this visible type name, compared without regard to
            // case.
            String deviceCategory = DeviceTypeTranslater.GetVisibleTypeName(deviceId);

            // Example: errorId 26 gives "16#1A" under "16#{0:X}", "AL01A" under "AL{0:X3}" and
            // "0x001A" under "0x{0:X4}". An entry's error_code must equal that text apart from
            // case.
            string errorCode = string.Format(GetErrorCodeFormater(deviceId), errorId);
            DiagnosisInfo foundInfo = _diagnosisInfoList.FirstOrDefault(diagInfo =>
            {
                // A module identification is matched on its ModuleId rather than its Id. The first
                // entry whose device list, category and error code all match wins.
                var moduleId = deviceId as PELTELOR.ElreVia.Core.Device.IModuleIdentification;
                if (moduleId != null)
                {
                    return diagInfo.DeviceIds.Any(id=>id.Equals(moduleId.ModuleId,StringComparison.OrdinalIgnoreCase)) &&
                               diagInfo.Category.Equals(deviceCategory, StringComparison.OrdinalIgnoreCase) &&
                               diagInfo.ErrorCode.Equals(errorCode, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    return diagInfo.DeviceIds.Any(id => id.Equals(deviceId.Id, StringComparison.OrdinalIgnoreCase)) &&
                               diagInfo.Category.Equals(deviceCategory, StringComparison.OrdinalIgnoreCase) &&
                               diagInfo.ErrorCode.Equals(errorCode, StringComparison.OrdinalIgnoreCase);
                }
            });

            if (foundInfo != null)
            {
                // Returns the entry's message in the current language, which is null when the
                // entry has none for that language.
                return foundInfo.Message;
            }
            // When no entry matched, the result carries only the not-found resource text as its
            // brief message, tagged with this database's language id.
            return new DiagnosisMessage(null, null, null, null, LanguageId, Resources.NO_DIAGNOSIS_FOUND);
        }

        public IDiagnosisMessage GetDiagnosisMessage(ModuleStatus moduleStatus)
        {
            string moduleStatusMsg = GetStatusMessage(moduleStatus);
            // The detail text is passed as the cause and the status text as the brief message.
            // ToString therefore shows the detail under the cause heading, or falls back to the
            // status text when the detail is empty.
            return new DiagnosisMessage(GetModuleStatusDetails(moduleStatus), null, null, null, LanguageId, moduleStatusMsg);
        }

        #endregion

        private string GetErrorCodeFormater(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            // Without an identification the generic hexadecimal form "16#{0:X}" is used.
            if (deviceId == null)
            {
                return "16#{0:X}";
            }

            string deviceType = DeviceTypeTranslater.GetVisibleTypeName(deviceId);
            // Built-in IO, bus and unrecognized types share the 16# form. Only EtherCAT masters
            // and slaves get a different form.
            switch (deviceType)
            {
                case "Delta:BuiltInIO":
                case "Delta:DeltaBus":
                    return "16#{0:X}";
                case "Ethercat:Slave":
                    return GetECATSlaveErrCodeFormater(deviceId);
                case "Ethercat:Master":
                    return "AL{0:X3}";
                default:
                    return "16#{0:X}";
            }
        }

        /// <summary>
        /// Get error code format of an EtherCAT slave
        /// </summary>
        /// <param name="deviceId">device identification</param>
        /// <returns>error code format</returns>
        private string GetECATSlaveErrCodeFormater(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            ReadPDODeviceInfo readPdoDeviceInfo;
            // An entry in the read-PDO config with a non-blank formatter takes precedence over
            // both built-in EtherCAT forms.
            if (ReadPdoConfigProvider.IsReadFromPdo(deviceId, out readPdoDeviceInfo)
                && !string.IsNullOrWhiteSpace(readPdoDeviceInfo.ErrCodeFormatter))
            {
                return readPdoDeviceInfo.ErrCodeFormatter;
            }

            // Slaves the EtherCAT message parser supports get four hex digits. All other slaves
            // get the three-digit AL form; for example, 26 becomes "AL01A".
            if (EthercatMessageParser.IsSupportedDevice(deviceId))
            {
                return "0x{0:X4}";
            }
            return "AL{0:X3}";
        }

        /// <summary>
        /// Get module status details
        /// </summary>
        /// <param name="moduleStatus">module status</param>
        /// <returns>status details</returns>
        private string GetModuleStatusDetails(ModuleStatus moduleStatus)
        {
            // The checks run in priority order and only the first that applies contributes, so the
            // builder ends with one resource string or none. A running module with no failure bit
            // yields an empty string.
            StringBuilder statusBuilder = new StringBuilder();
            // The first five checks look for a missing bit. Example: a status with ModuleEnabled
            // and DriverFound but without ModuleFound reports module-not-found, whatever later
            // bits are set.
            if((moduleStatus & ModuleStatus.ModuleEnabled) == 0)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_DISABLED);
            }
            else if ((moduleStatus & ModuleStatus.DriverFound) == 0)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_DRIVER_NOT_FOUND);
            }
            else if ((moduleStatus & ModuleStatus.ModuleFound) == 0)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_MODULE_NOT_FOUND);
            }
            else if ((moduleStatus & ModuleStatus.Configured) == 0)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_NOT_CONFIGURED);
            }
            else if ((moduleStatus & ModuleStatus.Running) == 0)
            {
                // A module that is not running but is in redundancy passive mode is reported as
                // passive rather than not ready.
                if((moduleStatus & ModuleStatus.RedundancyPassiveMode) != 0)
                {
                    statusBuilder.Append(Resources.MODULE_STATUS_REDUNDANCY_PASSIVE);
                }
                else
                {
                    statusBuilder.Append(Resources.MODULE_STATUS_NOT_READY_WORK);
                }
            }
            else if ((moduleStatus & ModuleStatus.BusFailure) == ModuleStatus.BusFailure)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_BUS_FAILURE);
            }
            else if ((moduleStatus & ModuleStatus.ModuleError) == ModuleStatus.ModuleError)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_MODULE_ERROR);
            }
            else if ((moduleStatus & ModuleStatus.DiagnosisAvailable) == ModuleStatus.DiagnosisAvailable)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_DIAGNOSIS_AVAILABLE);
            }
            else if ((moduleStatus & ModuleStatus.NoLicense) == ModuleStatus.NoLicense)
            {
                statusBuilder.Append(Resources.MODULE_STATUS_NO_LICENSE);
            }
            return statusBuilder.ToString();
        }

        /// <summary>
        /// Uses the same priority order as GetModuleStatusDetails but with the short status
        /// resources. It adds a running fallback, so every status lands in some branch. Being
        /// static, it can be called without a database instance.
        /// </summary>
        public static string GetStatusMessage(ModuleStatus moduleStatus)
        {
            string language = string.Empty;
            if ((moduleStatus & ModuleStatus.ModuleEnabled) == 0)
            {
                language = Resources.STATUS_NOT_ENABLED;
            }
            else if ((moduleStatus & ModuleStatus.DriverFound) == 0)
            {
                language = Resources.STATUS_NO_DRIVER;
            }
            else if ((moduleStatus & ModuleStatus.ModuleFound) == 0)
            {
                language = Resources.STATUS_NO_MODULE;
            }
            else if ((moduleStatus & ModuleStatus.Configured) == 0)
            {
                language = Resources.STATUS_NO_CONFIG;
            }
            else if ((moduleStatus & ModuleStatus.Running) == 0)
            {
                if ((moduleStatus & ModuleStatus.RedundancyPassiveMode) != 0)
                {
                    language = Resources.STATUS_REDUNDANCY_PASSIVE;
                }
                else
                {
                    language = Resources.STATUS_NOT_RUNNING;
                }
            }
            else if ((moduleStatus & ModuleStatus.BusFailure) == ModuleStatus.BusFailure)
            {
                language = Resources.STATUS_BUS_ERROR;
            }
            else if ((moduleStatus & ModuleStatus.ModuleError) == ModuleStatus.ModuleError)
            {
                language = Resources.STATUS_MODULE_ERROR;
            }
            else if ((moduleStatus & ModuleStatus.DiagnosisAvailable) == ModuleStatus.DiagnosisAvailable)
            {
                language = Resources.STATUS_DIAGNOSIS_AVAILABLE;
            }
            else if ((moduleStatus & ModuleStatus.NoLicense) == ModuleStatus.NoLicense)
            {
                language = Resources.STATUS_NO_LICENSE;
            }
            else if ((moduleStatus & ModuleStatus.RedundancyPassiveMode) == ModuleStatus.RedundancyPassiveMode)
            {
                // Reached only when the module is running, has no failure bit and is still flagged
                // as passive.
                language = Resources.STATUS_REDUNDANCY_PASSIVE;
            }
            else
            {
                language = Resources.STATUS_RUNNING;
            }

            // The cleared note is added on top of whichever branch ran. Example: a running module
            // with BusFailure and FatalErrorFixed gives the bus-error text, then " | ", then the
            // cleared text.
            if ((moduleStatus & ModuleStatus.FatalErrorFixed) != 0)
            {
                language = string.Format("{0} | {1}", language, Resources.STATUS_CLEARED);
            }

            return language;
        }

        private IDeviceTypeTranslater DeviceTypeTranslater
        {
            get
            {
                // A translator passed to the constructor wins. Otherwise APEnvironment's
                // translator is fetched on first use and cached in the field.
                return _deviceTypeTranslater ?? (_deviceTypeTranslater = APEnvironment.DeviceTypeTranslater);
            }
        }

        protected String LanguageId
        {
            get
            {
                // A non-empty language id given to the constructor wins. Otherwise the effective
                // culture's three-letter Windows name, such as "ENU" for en-US, is read on every
                // access.
                if (!string.IsNullOrEmpty(_languageId))
                {
                    return _languageId;
                }
                return ComponentManager.Singleton.EffectiveCulture.ThreeLetterWindowsLanguageName;
            }
        }
    }
}
