// Stand-in of the host (IDE core) type VersionSelectionMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>Whether opening a project asks which versions to use.</summary>
    public enum VersionSelectionMode
    {
        Ask,
        NeverAsk,
        /// <summary>Opening a project updates no version / all of them / only the compiler, libraries or visualization (the modes 259 sets).</summary>
        NoUpdate,
        UpdateAll,
        UpdateCompilerOnly,
        UpdateLibrariesOnly,
        UpdateVisOnly
    }
}
