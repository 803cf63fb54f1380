// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test script of a repository: a sequence of test steps.</summary>
    [ReleasedInterface]
    public interface ITestScript
    {
        ITestScriptInformation Information { get; }
        ITestScriptSequence TestScriptSequence { get; }
    }
}
