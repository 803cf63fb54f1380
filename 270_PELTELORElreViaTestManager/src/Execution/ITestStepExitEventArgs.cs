/*
 * Carries the finished step, its test result and the report arguments to step exit handlers.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestStepExitEventArgs
    {
        ITestScriptAcceptor Step { get; }

        ITestResult Result { get; }

        ITestReportArguments Arguments { get; }
    }
}
