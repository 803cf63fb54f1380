/*
 * Declares an internal customized editor page. It is initialized from a connector context, reloads
 * on parameter changes, follows online status and releases its device object access.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal interface INorvaVoPage : ICustomizedEditorPage
    {
        void Initialize(IConnectorContext connectorContext);

        void Reload(object sender, ParameterChangedEventArgs e);

        void SetOnlineStatus(bool isOnline);

        void ReleaseDeviceObjectAccess();
    }
}
