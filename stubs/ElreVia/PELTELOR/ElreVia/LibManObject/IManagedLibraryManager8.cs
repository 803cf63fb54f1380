// Stand-in of the host (IDE core) type IManagedLibraryManager8: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories, face 8 (implemented by part 180's ManagedLibraryManager). (Members are added as parts need them.)</summary>
    public interface IManagedLibraryManager8 : IManagedLibraryManager7
    {
    }
}
