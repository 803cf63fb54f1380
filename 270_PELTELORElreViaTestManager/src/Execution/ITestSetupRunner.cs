using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Engine;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface that should be implemented by all runners of test setup actions.</summary>
    [ReleasedInterface]
    public interface ITestSetupRunner : ITestExecutorBase
    {
        /// <summary>Executes the specified test action with the specified arguments.</summary>
        /// <param name="setupAction">The action to execute.</param>
        /// <param name="inputArgs">The input arguments to send to the action.</param>
        /// <param name="outputArgs">The output arguments to process after the test action has finished.</param>
        void Setup(ITestAction setupAction, ITestScriptSequence sequence, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs);
    }
}
