/*
 * Loads the embedded read-PDO configuration and answers whether a device is listed in it, handing
 * back the matching entry. DiagnosisDB uses that entry's formatter, when it is non-blank, to
 * render EtherCAT slave error codes.
 */
using PelreLin.FenlaRex.ControlLib.Utility;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Device;
using System;
using System.IO;
using System.Reflection;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal static class ReadPdoConfigProvider
    {
        private const string CONFIG_DATA = "PelreLin.FenlaRex.Diagnosis.DiagnosisDb.ReadPdo.config.json";

        private static ReadPDOConfig _configData = null;

        /// <summary>
        /// Get read pdo config data
        /// </summary>
        internal static ReadPDOConfig PdoConfigData
        {
            get
            {
                // The parsed config stays in the static field and later calls reuse it. Parsing
                // runs again only while the field is still null.
                if (_configData == null)
                {
                    Assembly assembly = typeof(ReadPdoConfigProvider).Assembly;
                    using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(CONFIG_DATA)))
                    {
                        _configData = JsonConvert.DeserializeObject<ReadPDOConfig>(reader.ReadToEnd());
                    }
                }
                return _configData;
            }
        }

        /// <summary>
        /// Judge the read function is from PDO
        /// </summary>
        /// <param name="deviceId">device identification</param>
        /// <param name="readPdoDeviceInfo">read pdo device info</param>
        /// <returns>true: read pdo from pdo channle, otherwise false</returns>
        internal static bool IsReadFromPdo(IDeviceIdentification deviceId, out ReadPDODeviceInfo readPdoDeviceInfo)
        {
            // The out value stays null whenever the method returns false.
            readPdoDeviceInfo = null;
            
            foreach (ReadPDODeviceInfo info in PdoConfigData.PDODeviceInfoList)
            {
                string compatibleId;
                // A match needs the same numeric type and a compatible id, derived from the device
                // id and version, that equals the entry's id apart from case. Entries are tried in
                // file order and the first match is returned. When GetCompatibleId fails, that
                // entry is skipped.
                if (deviceId.Type == info.Type 
                    && Utility.GetCompatibleId(deviceId.Id, deviceId.Version, false, out compatibleId)
                    && compatibleId.Equals(info.Id, StringComparison.InvariantCultureIgnoreCase))
                {
                    readPdoDeviceInfo = info;
                    return true;
                }
            }
            return false;
        }
    }
}
