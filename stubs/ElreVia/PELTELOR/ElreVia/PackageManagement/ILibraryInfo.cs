// Stand-in of the host (IDE core) type ILibraryInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>A library a package installed.</summary>
    public interface ILibraryInfo
    {
        string DisplayName { get; }
    }
}
