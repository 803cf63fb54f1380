// Stand-in of the host (IDE core) type IDeviceDescriptionConverterFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Creates converters of one device description format (offered in the install dialog by its file filter).</summary>
    public interface IDeviceDescriptionConverterFactory
    {
        string Name { get; }

        IDeviceDescriptionConverter Create();

        /// <summary>The file dialog filter, e.g. "Description (*.xml)|*.xml".</summary>
        string FileFilter { get; }
    }
}
