/*
 * Declares an editor page contract that adds a Save call, and the object dictionary manager
 * contract. That contract exposes slot increments, the root category and the selected category,
 * plus reload, save, import and export operations that report problems through a validation
 * result.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.CoEParameterEditor
{
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    interface INorvaVoPage : ICustomizedEditorPage
    {
        void Save();
    }

    public interface IODManager : IBaseODManager
    {
        uint SlotIndexIncrement { get; }
        uint SlotPdoIncrement { get; }
        IODCategory RootCategory { get; }
        int? SelectedCategoryID { get; }

        bool Reload();
        void Save(IDeviceObject deviceObject, int connectorId);
        bool Import(IDeviceObject devObject, string filePath, IValidationResult result);
        bool Export(IDeviceObject devObject, string filePath, IValidationResult result);
    }
}
