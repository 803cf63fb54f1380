// Stand-in of the host (IDE core) type IManagedLibrary: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a library repository.</summary>
    public interface IManagedLibrary
    {
        /// <summary>The library's title (its name without company and version).</summary>
        string Title { get; }

        /// <summary>The name shown for the library, with its version.</summary>
        string DisplayName { get; }

        string Company { get; }

        System.Version Version { get; }
    }
}
