/*
 * An obsolete observer with one callback for each kind of script element executed, such as test
 * cases, actions, calls, choose branches, groups, setup, teardown, repeats and cycles, plus a
 * final callback that receives the result. The Obsolete attribute points to the ITestExecution3
 * step events instead.
 */
using System;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    [Obsolete("This interface has been superseeded by the ITestExecution3.TestStepEnter and ITestExecution3.TestStepExit Methods")]
    public interface ITestWatcher
    {
        void OnExecuteTest(ITestScriptTestCase testcase, ITestCaseInputArguments inputs, ITestCaseOutputArguments outputs);
        void OnExecuteAction(ITestAction action);
        void OnExecuteCall(ITestScriptCall script, ITestCaseInputArguments inputs, ITestCaseOutputArguments outputs);
        void OnExecuteChoose(ITestScriptChoose choose);
        void OnExecuteWhen(ITestScriptWhen when);
        void OnExecuteOtherwise(ITestScriptOtherwise otherwise);
        void OnExecuteGroup(ITestScriptGroup group);
        /// <summary>
        /// Setup and teardown both receive an ITestScriptTestCases collection.
        /// </summary>
        void OnExecuteSetup(ITestScriptTestCases setup);
        void OnExecuteTeardown(ITestScriptTestCases teardown);
        void OnExecuteRepeat(ITestScriptRepeat repeat);
        void OnExecuteCycle(ITestScriptSequence sequence, int nCycleCount);
        void OnFinished(ITestResult result);
    }
}
