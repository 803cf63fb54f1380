// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The command a test action calls: the verb of a test runner.</summary>
    [ReleasedInterface]
    public interface ITestCommand
    {
        /// <summary>Verb of the test runner that executes the action.</summary>
        string Verb { get; }

        /// <summary>Name of the test runner that executes the action.</summary>
        string TestRunner { get; }
    }
}
