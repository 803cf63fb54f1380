/*
 * Context an editor queries for the application GUID, device, connector and connector editor
 * frame; the Boolean flags requests for a modifiable instance.
 */
using System;
using System.Windows.Forms;

using CT = PELTELOR.ElreVia;
using DO = PELTELOR.ElreVia.DeviceObject;
using DE = PELTELOR.ElreVia.DeviceEditor;
 
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{

    interface ISMDeviceContext
    {
        Guid GetAppGuid();

        DO.IDeviceObject GetDevice(Boolean bToModify);

        DO.IConnector3 GetConnector(Boolean bToModify);

        DE.IConnectorEditorFrame GetConnectorEditorFrame();

    }
}
