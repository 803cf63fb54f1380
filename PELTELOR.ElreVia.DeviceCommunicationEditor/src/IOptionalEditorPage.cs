// Written for this build: the device communication editor's own interface of further pages that plug-ins add to a controller's communication editor (not shipped).
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A page another plug-in adds to a controller's communication editor (found by the component model).</summary>
    public interface IOptionalEditorPage : IEditorPage
    {
        void Initialize(IDeviceEditorFrame frame, UserManagementPage userManagementPage);
    }
}
