// Written for this build: the part's editor configuration (EditorConfigData was not shipped), read once from the embedded
// ConfigData/EditorConfig.json through the family's configuration data factory (034), as 056's EditorConfigData does. Its
// device keys are those of Constants (ETHERCAT_SM_AXIS, DMC_ENCODER, ...).
using System.IO;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal static class EditorConfigData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.ConfigData.EditorConfig.json";

        private static IEditorConfigData _configData;

        /// <summary>Loaded on first use and kept for the process.</summary>
        public static IEditorConfigData ConfigData
        {
            get
            {
                if (_configData == null)
                {
                    using (Stream stream = typeof(EditorConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        _configData = APEnvironment.ConfigDataFactory.CreateEditorConfigData(stream);
                    }
                }
                return _configData;
            }
        }
    }
}
