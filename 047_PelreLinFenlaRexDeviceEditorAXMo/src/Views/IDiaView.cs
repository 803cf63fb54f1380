/*
 * A disposable view contract that is initialized with a pin description loader and connector
 * editor frame, can be reloaded, and has a settable online status.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views
{
    public interface IDiaView : IDisposable
    {
        void Initialize(IPinDescriptionLoader loader, IConnectorEditorFrame2 connectorEditorFrame);

        void Reload();

        void SetOnlineStatus(Boolean online);
    }
}
