/*
 * Supplies IOConfigEditor as the connector editor for the device and connector combinations that
 * ViewConfigMatcher supports.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

[TypeGuid("{43A0DC0B-8A1D-4E3D-A852-016715B82460}")]
public class IOConfigConnectorEditorFactory: IConnectorEditorFactory
{
    public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
    {
        IOConfigEditor editor = new IOConfigEditor();
        editor.Initialize(deviceObject);

        return editor;
    }

    /// <summary>
    /// Returns -1 when either argument is null or the matcher rejects the device and connector ID,
    /// and 100 otherwise.
    /// </summary>
    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
        if (deviceObject == null || connector == null)
        {
            return -1;
        }

        if (!ViewConfigMatcher.Instance.IsSupported(deviceObject, connector.ConnectorId))
        {
            return -1;
        }

        return 100;
    }
}
