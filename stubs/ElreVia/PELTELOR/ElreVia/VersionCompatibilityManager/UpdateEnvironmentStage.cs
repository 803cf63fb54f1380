// Stand-in of the host (IDE core) type UpdateEnvironmentStage: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>The stages of updating a project's environment (devices, libraries, placeholders).</summary>
    public enum UpdateEnvironmentStage
    {
        Default,
        None,
        CompleteUpdateEnvironment,
        UpdatePlaceholders
    }
}
