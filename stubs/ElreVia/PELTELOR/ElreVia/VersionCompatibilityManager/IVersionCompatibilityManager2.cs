// Stand-in of the host (IDE core) type IVersionCompatibilityManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>Updates a project's versions when it is loaded, as the flags set before the load ask.</summary>
    public interface IVersionCompatibilityManager2
    {
        /// <summary>The updates the next project load performs.</summary>
        void SetVersionUpdateFlags(VersionUpdateFlags flags);
    }
}
