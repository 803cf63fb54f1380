// Written for this build: one page of the redundancy editor (shown as a tab like a device editor page).
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyEditorPage : IEditorPage
    {
    }
}
