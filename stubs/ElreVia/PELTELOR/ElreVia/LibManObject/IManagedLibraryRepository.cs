// Stand-in of the host (IDE core) type IManagedLibraryRepository: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository (a folder of installed libraries).</summary>
    public interface IManagedLibraryRepository
    {
        string Name { get; }
    }
}
