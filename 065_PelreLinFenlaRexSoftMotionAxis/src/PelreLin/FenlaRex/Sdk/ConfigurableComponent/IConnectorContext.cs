/*
 * Declares access to an application guid, to the device and the connector (each fetched with a
 * modify flag), to the editor frame and to a parent device object provider.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public interface IConnectorContext
    {
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify);

        IConnector3 GetConnector(bool bToModify);

        IConnectorEditorFrame GetConnectorEditorFrame();

        IDeviceObjectProvider ParentDevObjProvider { get; }
    }
}
