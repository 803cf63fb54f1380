// Stand-in of the host (IDE core) type IManagedLibraryRepository: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository (a folder of installed libraries; implemented by part 146's AbstractManagedLibraryRepository).</summary>
    public interface IManagedLibraryRepository
    {
        string Name { get; }

        /// <summary>The repository's folder.</summary>
        string RootFolder { get; }

        /// <summary>Whether its name and folder may be changed.</summary>
        bool Editable { get; }
    }
}
