using System;
using _3S.ElreVia.Core.Editors;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Meta;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Access to the connector being edited. Pass true to get objects meant for modification.
    /// </summary>
    public interface IConnectorContext : IContext
    {
        IDeviceObject GetDevice(bool bToModify);

        IConnector3 GetConnector(bool bToModify);

        Guid GetAppGuid();

        IConnectorEditorFrame GetConnectorEditorFrame();

        int GetPosition();
    }
}
