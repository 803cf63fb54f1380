/*
 * Holds one shared copy of the editor configuration, read from a JSON resource embedded in this
 * assembly. The configuration is built through the environment's factory on the first read of
 * ConfigData and then cached. The match and parameter queries all pass through to that cached
 * object.
 */
using System;
using System.IO;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData
{
    internal class EditorConfigData
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData.EditorConfig.json";

        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so the private constructor runs at most once,
        /// even if several threads read Instance first at the same time.
        /// </summary>
        private static Lazy<EditorConfigData> _instance = new Lazy<EditorConfigData>(() => { return new EditorConfigData(); });

        private IEditorConfigData2 _configData;

        public static EditorConfigData Instance
        {
            get
            { return _instance.Value; }
        }

        public IEditorConfigData2 ConfigData
        {
            get
            {
                // If the factory result is not an IEditorConfigData2, the "as" cast stores null,
                // and the next read loads the resource again.
                if (_configData == null)
                {
                    // The using block disposes the stream as soon as the factory returns, so the
                    // factory must finish reading it within that call.
                    using (Stream configStrm = typeof(EditorConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        _configData = APEnvironment.ConfigDataFactory.CreateEditorConfigData(configStrm) as IEditorConfigData2;
                    }
                }
                return _configData;
            }
        }

        public bool IsMatchedDevice(IDeviceObject deviceObject, int connectorId)
        {
            return ((IEditorConfigData)ConfigData).IsMatchedDevice(deviceObject, connectorId);
        }

        public bool GetMatchInfo(IDeviceObject deviceObject, out IDeviceMatchInfo matchInfo)
        {
            return ((IEditorConfigData)ConfigData).GetMatchInfo(deviceObject, out matchInfo);
        }

        public bool ContainsParam(string subcategory, long paramId)
        {
            return ((IEditorConfigData)ConfigData).ContainsParam(subcategory, paramId);
        }
    }
}
