/*
 * Lazily creates one shared instance that loads a JSON resource embedded in this assembly and
 * deserializes it with Newtonsoft.Json into NativePageCustomizationConfigData. The load runs once,
 * in the private constructor, on first access of Instance.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CommonUtilities;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal class NativePageCustomizationProvider
    {
        private static NativePageCustomizationProvider _instance;
        public static NativePageCustomizationProvider Instance
        {
            get
            {
                // The instance is built on the first get; later gets return the same object.
                if (_instance == null)
                {
                    _instance = new NativePageCustomizationProvider();
                }

                return _instance;
            }
        }

        /// <summary>
        /// GetManifestResourceStream looks this name up case-sensitively, so it must match the
        /// embedded resource name exactly.
        /// </summary>
        private const string NATIVE_PAGE_CUSTOMIZATION_CONFIG_DATA_JSON = "PelreLin.FenlaRex.SoftMotionAxis.NativePageCustomization.NativePageCustomizationConfigData.json";

        private readonly NativePageCustomizationConfigData _configData;
        public NativePageCustomizationConfigData ConfigData => _configData;

        private NativePageCustomizationProvider() 
        {
            _configData = GetConfigData(NATIVE_PAGE_CUSTOMIZATION_CONFIG_DATA_JSON);
        }

        private NativePageCustomizationConfigData GetConfigData(string jsonFile)
        {
            try
            {
                var assembly = typeof(NativePageCustomizationProvider).Assembly;
                using (Stream stream = assembly.GetManifestResourceStream(jsonFile))
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<NativePageCustomizationConfigData>(reader.ReadToEnd());
                }
            }
            catch(Exception)
            {
                // A missing resource gives a null stream that StreamReader rejects, and bad JSON
                // throws too; both leave ConfigData null for the instance's whole life, since
                // loading is never retried.
                return null;
            }
        }
    }
}
