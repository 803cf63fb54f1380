using System;
// using PELTELOR.ElreVia.Core.Editors; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
// using PELTELOR.ElreVia.Core.Meta; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Access to the connector being edited. Pass true to get objects meant for modification.
    /// </summary>
    public interface IConnectorContext : IContext
    {
        IDeviceObject GetDevice(bool bToModify = false);

        IConnector3 GetConnector(bool bToModify);

        Guid GetAppGuid();

        IConnectorEditorFrame GetConnectorEditorFrame();

        int GetPosition();
    }
}
