// Missing code of part 058, written for this build from its callers: a page of the Modbus editor (created by the
// connector editor by its type guid).
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public interface INorvaVoPage : ICustomizedEditorPage, IEditorPageAppearance
    {
        /// <summary>The page's parameters (null when the page keeps none of its own).</summary>
        IParameterService ParameterService { get; }

        void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext);

        void Reload();

        /// <summary>Shows whether the controller above the device is online.</summary>
        void UpdateOnlineStatus();
    }
}
