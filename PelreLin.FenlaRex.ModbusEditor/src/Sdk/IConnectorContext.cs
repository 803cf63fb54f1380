// Missing code of part 058 (its copy of the configurable-component SDK), written for this build from its callers: what a
// page of the Modbus editor reaches through its connector editor. Compiled into 058 (no other built part names it).
using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public interface IConnectorContext
    {
        /// <summary>The I/O application of the device's host.</summary>
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify = false);

        IConnector3 GetConnector(bool bToModify);

        IConnectorEditorFrame GetConnectorEditorFrame();

        /// <summary>The device object above the edited one (null for a top device).</summary>
        IDeviceObjectProvider ParentDevObjProvider { get; }
    }
}
