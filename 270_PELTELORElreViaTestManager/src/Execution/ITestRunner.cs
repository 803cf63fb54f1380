using PELTELOR.ElreVia.TestManager.Engine;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface that should be implemented by all runners of test actions.</summary>
    [ReleasedInterface]
    public interface ITestRunner : ITestExecutorBase
    {
        /// <summary>Executes the specified test action with the specified arguments.</summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="inputArgs">The input arguments to send to the action.</param>
        /// <param name="outputArgs">The output arguments to process after the test action has finished.</param>
        void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs);
    }

    /// <summary>
    /// Adds the execution context to Execute; the overload without it stays for older runners.
    /// </summary>
    [ReleasedInterface]
    public interface ITestRunner2 : ITestRunner
    {
        /// <summary>Executes the specified test action with the specified arguments.</summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="inputArgs">The input arguments to send to the action.</param>
        /// <param name="outputArgs">The output arguments to process after the test action has finished.</param>
        /// <param name="context">.</param>
        void Execute(ITestAction action,
                     ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs,
                     IExecutionContext context);
    }
    /// <summary>
    /// Lets a runner demand the test manager thread for the given action.
    /// </summary>
    [ReleasedInterface]
    public interface ITestRunner3 : ITestRunner2
    {
        /// <summary>
        /// Returns true when the action must not run on a worker thread.
        /// </summary>
        bool MustExecuteOnTestManagerThread(ITestAction action);
    }
}
