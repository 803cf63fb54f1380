// Stand-in of the host (IDE core) type IFileDescriptionConverter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter chosen by the extension of the file (e.g. ".xml").</summary>
    public interface IFileDescriptionConverter
    {
        string[] FileExtensions { get; }
    }
}
