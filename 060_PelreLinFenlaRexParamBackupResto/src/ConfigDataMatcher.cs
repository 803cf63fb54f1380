/*
 * Decides whether the node selected in the project tree is a master device of the ECAT_MASTER sub
 * category listed in an embedded JSON match table, and looks up supported slave devices in that
 * table by vendor ID and product code. IsMatch reads the selection through APEnvironment.PSHelper
 * and hands the device to the table. FindSlaveDevice is the core lookup, and IsValidSlaveDevice
 * and GetBaseType both build on it. All lookups read their data through the ConfigData property.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
#nullable enable
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ConfigDataMatcher : IConfigDataMatcher
    {
        private static ConfigDataMatcher? _instance;
        /// <summary>
        /// Created on first access and returned on every later access.
        /// </summary>
        public static ConfigDataMatcher Instance => _instance == null ? _instance = new ConfigDataMatcher() : _instance;
        
        private const string CONFIG_DATA_RESOURCE_NAME= "PelreLin.FenlaRex.ParamBackupRestore.ConfigData.ConfigData.json";
        private ConfigData? _configData;
        /// <summary>
        /// When _configData is null, opens the embedded ConfigData.json resource and parses its
        /// full text with ConfigData.FromJson; otherwise returns _configData.
        /// </summary>
        protected ConfigData ConfigData
        {
            get 
            {
                if (_configData == null)
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            return PelreLin.FenlaRex.ParamBackupRestore.ConfigData.FromJson(reader.ReadToEnd());
                        }
                    }
                }

                return _configData!;
            }
        }

        /// <summary>
        /// Returns false when nothing is selected or when the selected node's meta object does not
        /// hold an IDeviceObject5; otherwise the match table decides against the ECAT_MASTER sub
        /// category.
        /// </summary>
        public bool IsMatch()
        {
            ISVNode? selectedNode = APEnvironment.PSHelper.GetSelectedNode();
            if (null == selectedNode) return false;
            var deviceObject = (selectedNode.GetMetaObjectStub() as IMetaObject)?.Object as IDeviceObject5;
            if (null == deviceObject) return false;

            return ConfigData.IsMatchedMasterDevice(deviceObject, ECAT_MASTER_SUB_CATEGORY);
        }

        private const string ECAT_MASTER_SUB_CATEGORY = "ECAT_MASTER";

        public bool IsValidSlaveDevice(string vendorId, string productCode)
        {
            return FindSlaveDevice(vendorId, productCode, out SlaveDevice? slaveDevice);
        }

        /// <summary>
        /// Scans MatchingList in order and returns true at the first entry that reports a hit, so
        /// an earlier entry wins over later ones with the same IDs. Returns false when no entry
        /// matches, including when the list is empty.
        /// </summary>
        public bool FindSlaveDevice(string vendorId, string productCode, out SlaveDevice? slaveDevice)
        {
            slaveDevice = null;
            foreach (var matchInfo in ConfigData.MatchingList)
            {
                if (matchInfo.FindSlaveDevice(vendorId, productCode, out slaveDevice))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lazily yields the BaseType of every slave of every entry in list order; duplicates
        /// across entries are not removed.
        /// </summary>
        public IEnumerable<string> GetSupportSlaveTypes()
        {
            foreach (var matchInfo in ConfigData.MatchingList)
            {
                foreach (var slaveDevice in matchInfo.SlaveDevices)
                {
                    yield return slaveDevice.BaseType;
                }
            }
        }

        public string GetBaseType(string vendorId, string productCode)
        {
            if (!FindSlaveDevice(vendorId, productCode, out SlaveDevice? slaveDevice)) return string.Empty;

            // The null-forgiving operator relies on FindSlaveDevice having returned true, which
            // means a slave device was found.
            return slaveDevice!.BaseType;
        }
    }
}
