// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test step of a test script: the command (runner and verb) it calls and its configuration.</summary>
    [ReleasedInterface]
    public interface ITestAction : ITestScriptAcceptor
    {
        /// <summary>Title of the step shown in the test script.</summary>
        string Title { get; }

        /// <summary>The runner and verb the step calls.</summary>
        ITestCommand Command { get; }

        /// <summary>The configuration entries of the step.</summary>
        ITestActionConfiguration Configuration { get; }
    }
}
