// Stand-in of the host (IDE core) type IVersionCompatibilityManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>The version compatibility manager (a plug-in of the host's profile; the stand-in host has none).</summary>
    public interface IVersionCompatibilityManager
    {
        /// <summary>Whether opening a project asks which versions of libraries and devices to use.</summary>
        void SetVersionSelectionMode(VersionSelectionMode mode);
    }
}
