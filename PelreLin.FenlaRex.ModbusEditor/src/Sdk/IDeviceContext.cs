// Missing code of part 058 (its copy of the configurable-component SDK), written for this build from its callers: what a
// page of a device editor reaches through it. Compiled into 058.
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    internal interface IDeviceContext
    {
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify);

        IDeviceEditorFrame GetConnectorEditorFrame();
    }
}
