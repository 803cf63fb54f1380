// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 056: an object provider that
// works through an open connector editor.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Device object provider of a connector editor: connectors come from the editor's frame.
    /// </summary>
    public interface IConnectorEditorObjectProvider : IDeviceObjectProvider
    {
        IConnector GetConnector(int connectorId, bool bModify);
    }
}
