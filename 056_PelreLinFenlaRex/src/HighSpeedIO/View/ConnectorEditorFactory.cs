/*
 * Lets the device editor choose and build the high-speed I/O editor. GetMatch scores a connector,
 * and Create builds the editor named by the device's match info and initializes it, returning null
 * when no match info exists.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    [TypeGuid("{43A0DC0B-8A1D-4E3D-A852-016715B82462}")]
    public class ConnectorEditorFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            IDeviceMatchInfo info;
            if (EditorConfigData.Instance.GetMatchInfo(deviceObject, out info))
            {
                IDiaCustomizedEditor editor = ComponentManager.Singleton.CreateInstance<IDiaCustomizedEditor>(info.EditorGuid);
                editor.Initialize(deviceObject, info);
                return editor;
            }
            return null;
        }

        /// <summary>
        /// Returns 100 when EditorConfigData knows the device for this connector ID, and -1 for any
        /// other device, declining it.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (EditorConfigData.Instance.IsMatchedDevice(deviceObject, connector.ConnectorId))
                return 100;
            return -1;
        }
    }
}
