// Stand-in of the host (IDE core) type EditorPageAppearanceCallback: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// Asked by the device editor for each page it is about to show (OEM customization section
    /// "DeviceEditor", key "AppearanceCallback"); the callee sets <paramref name="bShowEditor"/>.
    /// </summary>
    public delegate void EditorPageAppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor);
}
