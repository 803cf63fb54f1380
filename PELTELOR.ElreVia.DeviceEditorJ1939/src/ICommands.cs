// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the delete and select-all commands of a page).
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>A page that deletes and selects its items; <see cref="EditorPageBase"/> routes the standard commands to it.</summary>
    internal interface ICommands
    {
        bool CanDelete { get; }

        bool CanSelectAll { get; }

        void DeleteSelectedItems();

        void SelectAll();
    }
}
