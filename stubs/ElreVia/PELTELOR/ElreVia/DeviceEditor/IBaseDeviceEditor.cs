// Stand-in of the host (IDE core) type IBaseDeviceEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A device editor (the editor whose pages an appearance callback decides on).</summary>
    public interface IBaseDeviceEditor
    {
        /// <summary>Writes the editor's changes to the device (when <paramref name="bCommit"/>).</summary>
        void Save(bool bCommit);

        /// <summary>The pages of the editor.</summary>
        IEditorPage[] Pages { get; }

        /// <summary>Reads the device again into the pages.</summary>
        void Reload();
    }
}
