// Stand-in of the host (IDE core) type ILibManObject8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 8 of the library manager object (no part of this build implements it).</summary>
    public interface ILibManObject8 : ILibManObject7
    {
        /// <summary>The libraries this library manager takes over from the library pools above it.</summary>
        ILibManItem[] GetAllInheritedPoolLibraries(bool bRecurse);
    }
}
