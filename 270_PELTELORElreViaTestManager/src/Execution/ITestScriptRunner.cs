/*
 * Describes the runner that a sequence element runner receives while it executes. The element
 * runner opens test actions and test cases through it, reports each step's exit state, and reads
 * the cancel and skip flags.
 */
using PELTELOR.ElreVia.TestManager.Engine;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestScriptRunner
    {
        bool Canceled { get; }

        bool Skip { get; set; }

        ITestAction OnTestActionEnter(string stRunner, string stVerb, string stTitle, string stDescription = null);

        ITestScriptTestCase OnTestCaseEnter(string stTitle);

        void OnTestStepExit(ITestScriptAcceptor testStep, TestState state, string stTestInfo, ITestReportArguments reportArgs = null);
    }

    [ReleasedInterface]
    public interface ITestScriptRunner2 : ITestScriptRunner
    {
        void Cancel();
    }
}
