/*
 * Declares an internal device-level context: an application guid, the device fetched with a modify
 * flag, and a device editor frame.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.ExtensionMethods;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    interface IDeviceContext
    {
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify);

        IDeviceEditorFrame GetConnectorEditorFrame();
    }
}
