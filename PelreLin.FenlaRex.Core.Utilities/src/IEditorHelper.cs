// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Opens and reloads device editors.</summary>
    public interface IEditorHelper
    {
        void ReloadNativeParamEditor(IDeviceEditorFrame2 frame);
        bool IsDeviceNaviView(IView view);
        void OpenEditorView(Guid nodeGuid);
        void ChangePendingNodeFocus();
    }
}
