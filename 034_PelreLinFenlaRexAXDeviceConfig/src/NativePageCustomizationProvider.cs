/*
 * Loads page-customization settings once per process from a JSON file embedded in the executing
 * assembly and shares them through a lazily created single instance. Any failure while reading or
 * parsing leaves ConfigData null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class NativePageCustomizationProvider
    {
        private static NativePageCustomizationProvider _instance = null;
        /// <summary>
        /// Manifest resource name of the embedded JSON file.
        /// </summary>
        private const string NATIVE_PAGE_CUSTOMIZATION_CONFIG_DATA_JSON = "PelreLin.FenlaRex.AXDeviceConfig.NativePageCustomization.NativePageCustomizationConfigData.json";

        private readonly NativePageCustomizationConfigData _configData;

        public static NativePageCustomizationProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NativePageCustomizationProvider();
                }
                return _instance;
            }
        }

       public NativePageCustomizationConfigData ConfigData
        {
            get
            {
                return _configData;
            }
        }

        private NativePageCustomizationProvider()
        {
            // Loaded only here, so the data never changes after the instance is created.
            _configData = GetConfigData(NATIVE_PAGE_CUSTOMIZATION_CONFIG_DATA_JSON);
        }

        private NativePageCustomizationConfigData GetConfigData(string jsonFile)
        {
            try
            {
                // If no resource has this name, the stream is null and the StreamReader
                // constructor throws, which the catch turns into a null result.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(jsonFile))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return JsonConvert.DeserializeObject<NativePageCustomizationConfigData>(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception)
            {
                // Callers of ConfigData must handle null.
                return null;
            }
        }
    }
}
