// Stand-in of the host (IDE core) type IManagedLibrary5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary5 : IManagedLibrary4
    {
        /// <summary>The licence the library requires, or null.</summary>
        ILibraryLicenseInfo RequiredLicenseInfo { get; }
    }
}
