/*
 * Builds a connector editor for a device that the shared editor configuration recognizes. GetMatch
 * scores a device and connector pair 100 when matched and -1 otherwise. Create looks up the
 * device's match info and creates the editor component whose GUID that info names.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Views
{
    /// <summary>
    /// Function Editor Factory
    /// </summary>
    [TypeGuid("{827C9ADC-5CDA-4657-9DFC-B4F74BAD8472}")]
    class FunctionCardEditorFactory: IConnectorEditorFactory
    {      
        /// <inheritdoc />
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            IDeviceMatchInfo found;
            // Create returns null when no match info is found for the device.
            if (EditorConfigData.Instance.GetMatchInfo(deviceObject, out found))
            {
                IDiaCustomizedEditor editor = ComponentManager.Singleton.CreateInstance<IDiaCustomizedEditor>(found.EditorGuid);
                // The editor receives the device and its match info before it is returned.
                editor.Initialize(deviceObject, found);
                return editor;
            }
            else
                return null;
        }

        /// <inheritdoc />
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // The match here depends on the connector id, but Create's lookup uses only the
            // device.
            return EditorConfigData.Instance.IsMatchedDevice(deviceObject, connector.ConnectorId) ? 100 : -1;
        }        
    }
}
