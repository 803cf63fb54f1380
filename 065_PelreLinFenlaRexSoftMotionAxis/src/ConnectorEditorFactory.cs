/*
 * Supplies the editor for child connectors of devices that EditorConfigData recognises. GetMatch
 * claims such a connector with priority 100, and Create then builds the editor component named by
 * the device's match info.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    [TypeGuid("{C0EC1C8D-7485-47DE-AAD6-4FF864E12D3A}")]
    public class ConnectorEditorFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Creates the component from matchInfo.EditorGuid and initializes it with that same match
        /// info before returning it. It returns null when the device has no match info.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (EditorConfigData.ConfigData.GetMatchInfo(deviceObject, out IDeviceMatchInfo matchInfo))
            {
                IDiaCustomizedEditor editor = ComponentManager.Singleton.CreateInstance<IDiaCustomizedEditor>(matchInfo.EditorGuid);
                editor.Initialize(matchInfo);
                return editor;
            }
            return null;
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector == null)
            {
                return -1;
            }

            if (EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, connector.ConnectorId) && connector.ConnectorRole == ConnectorRole.Child)
            {
                return 100;
            }
            return -1;
        }
    }
}
