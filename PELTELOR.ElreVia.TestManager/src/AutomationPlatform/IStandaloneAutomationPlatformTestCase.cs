// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.AutomationPlatform
{
    /// <summary>
    /// Marks a test case that stands on its own: the automation platform test element creates it directly from a test
    /// assembly (parameterless constructor) instead of getting it from a test case factory.
    /// </summary>
    [ReleasedInterface]
    public interface IStandaloneAutomationPlatformTestCase : IAutomationPlatformTestCase
    {
    }
}
