/*
 * A page contract: it is initialized with a connector context, reloaded, and told the online
 * state.
 */
using System;

using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Interface
{
    public interface IConfigPage
    {
        void SetOnlineStatus(Boolean isOnline);

        void Reload();

        void Initialize(IConnectorContext connectorContext);
    }
}
