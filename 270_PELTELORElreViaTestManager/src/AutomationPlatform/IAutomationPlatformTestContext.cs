using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.AutomationPlatform
{
    /// <summary>
    /// Obtains the objects used for test case execution and the context of the test case
    /// </summary>
    [ReleasedInterface]
    public interface IAutomationPlatformTestContext
    {
        /// <summary>
        /// Returns the corresponding test script element for the current test case
        /// </summary>
        ITestScriptAutomationPlatformTest Element { get; }

        /// <summary>
        /// Returns the script runner responsible for the current test run
        /// </summary>
        ITestScriptRunner ScriptRunner { get; }

        /// <summary>
        /// Returns the execution context
        /// </summary>
        IExecutionContext ExecutionContext { get; }

        /// <summary>
        /// Returns the running number of the current test case in the general test run
        /// </summary>
        int RunningNumber { get; }
    }
}
