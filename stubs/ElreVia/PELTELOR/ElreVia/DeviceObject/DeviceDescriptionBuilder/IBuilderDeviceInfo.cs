// Stand-in of the host (IDE core) type IBuilderDeviceInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>The device info of a description being built: its categories and files.</summary>
    public interface IBuilderDeviceInfo
    {
        /// <summary>A category of the device (as the repository's catalogue sorts devices).</summary>
        void AddCategory(int nCategory);

        /// <summary>A file of the device under its key.</summary>
        void AddFileRef(string stKey, IBuilderFileRef file);
    }
}
