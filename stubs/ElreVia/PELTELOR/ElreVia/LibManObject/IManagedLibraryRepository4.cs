// Stand-in of the host (IDE core) type IManagedLibraryRepository4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository that can put a library into quarantine.</summary>
    public interface IManagedLibraryRepository4 : IManagedLibraryRepository3
    {
        /// <summary>Moves the library out of use into the repository's quarantine folder.</summary>
        void MoveLibraryIntoQuarantine(IManagedLibrary library);
    }
}
