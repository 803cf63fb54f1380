// Stand-in of the host (IDE core) type IManagedLibrary: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a library repository (implemented by part 146's ManagedLibrary).</summary>
    public interface IManagedLibrary
    {
        /// <summary>The library's title (its name without company and version).</summary>
        string Title { get; }

        /// <summary>The name shown for the library, with its version.</summary>
        string DisplayName { get; }

        string Company { get; }

        System.Version Version { get; }

        /// <summary>The library's project information (title, version, company, placeholder, ...).</summary>
        IProjectInfoObject ProjectInfo { get; }

        /// <summary>The namespace the library's names are reached under by default; null when it has none.</summary>
        string DefaultNamespace { get; }

        /// <summary>The display names of the libraries it references.</summary>
        string[] Dependencies { get; }
    }
}
