using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Objects.ExtensionMethods;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Device-level counterpart of IConnectorContext, with no connector access.
    /// </summary>
    interface IDeviceContext
    {
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify);

        IDeviceEditorFrame GetConnectorEditorFrame();
    }
}
