// Missing code of part 261 (not shipped with it), written for this build: the base of the device-object driver's executors,
// one per verb; the runner hands each step to the executor of its verb.
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal abstract class AbstractTestCaseExecutor
    {
        /// <summary>Runs the step; a failure is thrown as a test manager exception.</summary>
        internal abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);
    }
}
