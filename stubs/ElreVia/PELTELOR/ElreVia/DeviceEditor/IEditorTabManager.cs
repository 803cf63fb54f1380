// Stand-in of the host (IDE core) type IEditorTabManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A device editor frame that shows its pages on tabs.</summary>
    public interface IEditorTabManager
    {
        /// <summary>Brings the tab of the page with the name to front.</summary>
        void SelectEditorTab(string stPageName);

        /// <summary>Adds a tab of the name for the device editor's pages; false when there is one of that name already.</summary>
        bool AddEditorTab(IBaseDeviceEditor editor, string stPageName);

        void RemoveEditorTab(IBaseDeviceEditor editor, string stPageName);
    }
}
