// Missing code of part 058, written for this build from its callers: the Modbus editor's matchings of devices to its
// editor, pages and subcategories (the embedded EditorConfig.json, read through 034's configuration data factory), and
// the serial settings a matched adapter supports (the "customized" data of its matching).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.ModbusEditor.ConfigData
{
    public class EditorConfigData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.ModbusEditor.ConfigData.EditorConfig.json";
        private const string SUPPORTED_TYPES = "supported_types";
        private const string SUPPORTED_DATA_BITS = "supported_data_bits";

        private static readonly Lazy<EditorConfigData> s_instance = new Lazy<EditorConfigData>(() => new EditorConfigData());

        private IEditorConfigData2 _configData;

        public static EditorConfigData Instance => s_instance.Value;

        private IEditorConfigData2 ConfigData
        {
            get
            {
                if (_configData == null)
                {
                    using (Stream stream = typeof(EditorConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        _configData = (IEditorConfigData2)APEnvironment.ConfigDataFactory.CreateEditorConfigData(stream);
                    }
                }
                return _configData;
            }
        }

        /// <summary>Whether the first matching that knows the identification gives it that subcategory.</summary>
        public bool CanMatchDevice(IDeviceIdentification id, string subcategory) => ConfigData.CanMatchDevice(id, subcategory);

        /// <summary>Whether the device (under its controller) matches with that subcategory.</summary>
        public bool IsMatchedDevice(IDeviceObject deviceObject, string subcategory) => ConfigData.IsMatchedDevice(deviceObject, subcategory);

        /// <summary>Whether the device matches with pages for that connector.</summary>
        public bool IsMatchedDevice(IDeviceObject deviceObject, int connectorId) => ConfigData.IsMatchedDevice(deviceObject, connectorId);

        public bool GetMatchInfo(IDeviceObject deviceObject, out IDeviceMatchInfo matchInfo) => ConfigData.GetMatchInfo(deviceObject, out matchInfo);

        /// <summary>Whether the parameter is one the subcategory's pages show (a page reloads when it changes).</summary>
        public bool ContainsParam(string subcategory, long paramId) => subcategory != null && ConfigData.ContainsParam(subcategory, paramId);

        /// <summary>The port types (and their port ids) the device supports, when it matches with that subcategory; else none.</summary>
        public List<SupportedType> GetSupportedTypes(IDeviceObject deviceObject, string subcategory)
        {
            return GetCustomized<SupportedType>(deviceObject, subcategory, SUPPORTED_TYPES);
        }

        /// <summary>The data bits (and their parities) the device supports, when it matches with that subcategory; else none.</summary>
        public List<DataBits> GetSupportedDataBits(IDeviceObject deviceObject, string subcategory)
        {
            return GetCustomized<DataBits>(deviceObject, subcategory, SUPPORTED_DATA_BITS);
        }

        private List<T> GetCustomized<T>(IDeviceObject deviceObject, string subcategory, string key)
        {
            IDeviceEditorInfo editorInfo;
            ITargetDevice targetDevice;
            if (!ConfigData.FindDeviceEditorInfo(deviceObject, out editorInfo, out targetDevice)
                || !string.Equals(subcategory, targetDevice.Subcategory)
                || targetDevice.CustomizedData == null
                || !targetDevice.CustomizedData.TryGetValue(key, out object data)
                || data == null)
            {
                return new List<T>();
            }
            return JToken.FromObject(data).ToObject<List<T>>();
        }
    }
}
