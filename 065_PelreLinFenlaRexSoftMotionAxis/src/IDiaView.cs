/*
 * Declares a disposable view that reloads on parameter changes, follows online status and is
 * initialized from a connector context.
 */
using System;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public interface IDiaView : IDisposable
    {
        void Reload(object sender, ParameterChangedEventArgs e);

        void SetOnlineStatus(bool online);

        void Initialize(IConnectorContext connectorContext);
    }
}
