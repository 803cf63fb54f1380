// Stand-in of the host (IDE core) type IManagedLibrary8: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository, face 8 (implemented by part 146's ManagedLibrary). (Members are added as parts need them.)</summary>
    public interface IManagedLibrary8 : IManagedLibrary7
    {

        /// <summary>Whether the library could be loaded only in part.</summary>
        bool Incomplete { get; }
    }
}
