// Stand-in of the host (IDE core) type IManagedLibraryRepository2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository that names the file of a library.</summary>
    public interface IManagedLibraryRepository2 : IManagedLibraryRepository
    {
        /// <summary>The library's file in the repository, or null.</summary>
        string GetFilePath(IManagedLibrary library);
    }
}
