// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>One named value of a test action's configuration.</summary>
    [ReleasedInterface]
    public interface ITestActionConfigurationEntry : ITestActionConfigItem
    {
        /// <summary>Name of the entry.</summary>
        string Name { get; }

        /// <summary>The configured value (may hold argument references in braces).</summary>
        new string Value { get; set; }
    }
}
