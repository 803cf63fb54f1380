// Stand-in of the host (IDE core) type IManagedLibraryRepository5: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository, face 5 (implemented by part 146's AbstractManagedLibraryRepository). (Members are added as parts need them.)</summary>
    public interface IManagedLibraryRepository5 : IManagedLibraryRepository4
    {
        /// <summary>When set, installing and uninstalling leave the library browser's cache as it is.</summary>
        bool OmitUpdateLibraryBrowserCache { get; set; }
    }
}
