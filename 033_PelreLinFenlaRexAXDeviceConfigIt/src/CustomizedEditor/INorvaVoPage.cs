/*
 * Combines the customized editor page, editor page and appearance contracts, and adds an explicit
 * Save call.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.CustomizedEditor
{
    public interface INorvaVoPage: ICustomizedEditorPage, IEditorPage, IEditorPageAppearance2
    {
        void Save();
    }
}
