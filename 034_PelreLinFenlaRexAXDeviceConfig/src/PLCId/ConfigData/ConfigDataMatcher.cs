/*
 * Answers whether a device appears in a JSON table embedded in the assembly, scanning the
 * controller entries of every matching-list item with a version-compatibility check. A single
 * shared instance is created on the first read of Instance. The parsed data is cached on the first
 * read of ConfigData, so later calls reuse it. Both CanFindDevice overloads run the same nested
 * loop, returning true at the first matching controller and false when none matches.
 */
using System;
using System.Reflection;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData
{
    class ConfigDataMatcher
    {
        private static ConfigDataMatcher _instance;
        const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData.ConfigData.json";

        private ConfigData _configData;
 
        public static ConfigDataMatcher Instance => _instance ?? (_instance = new ConfigDataMatcher());

        protected ConfigData ConfigData
        {
            get
            {
                // Parsing happens only while the field is null, so if FromJson returned null the
                // resource would be read again on the next access.
                if (_configData == null)
                {

                    // The name must equal the manifest name of the embedded JSON. If it does not,
                    // the stream is null and the StreamReader constructor throws.
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            _configData = ConfigData.FromJson(streamReader.ReadToEnd());
                        }
                    }
                }

                return _configData;
            }

        }

        public bool CanFindDevice(IDeviceIdentification deviceId)
        {
            foreach (var matchingInfo in ConfigData.MatchingList)
            {
                foreach(var deviceObjectInfo in matchingInfo.Controllers)
                {
                    if (Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, deviceObjectInfo.Type, deviceObjectInfo.Id, deviceObjectInfo.CompatibleVersion))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as the overload above, taking the type, id and version as plain values
        /// instead of an IDeviceIdentification.
        /// </summary>
        public bool CanFindDevice(int type, string id, string version)
        {
            foreach (var matchingInfo in ConfigData.MatchingList)
            {
                foreach (var deviceObjectInfo in matchingInfo.Controllers)
                {
                    if (Utility.IsMatchWithCompatibleVersion(type, id, version, deviceObjectInfo.Type, deviceObjectInfo.Id, deviceObjectInfo.CompatibleVersion))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
