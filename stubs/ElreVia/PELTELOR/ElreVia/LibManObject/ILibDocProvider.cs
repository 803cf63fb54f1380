// Stand-in of the host (IDE core) type ILibDocProvider: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The program that creates library documentation (no part of this build is one).</summary>
    public interface ILibDocProvider
    {
        /// <summary>The documentation program's file.</summary>
        string ExecutablePath { get; }
    }
}
