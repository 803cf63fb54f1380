// Stand-in of the host (IDE core) type ILibraryLicenseInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The licence a library requires.</summary>
    public interface ILibraryLicenseInfo
    {
    }
}
