// Stand-in of the host (IDE core) type ResetOption: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The kind of reset of an application.</summary>
    public enum ResetOption
    {
        /// <summary>Resets the variables, not the retain ones.</summary>
        Warm,
        /// <summary>Resets the variables, the retain ones too.</summary>
        Cold,
        /// <summary>Removes the application from the controller.</summary>
        Original,
        /// <summary>The name 119 uses for a reset to origin (added for this build).</summary>
        Origin = Original
    }
}
