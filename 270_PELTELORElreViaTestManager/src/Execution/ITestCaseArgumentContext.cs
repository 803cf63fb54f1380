/*
 * Gives code the script currently running and the execution that runs it. The derived interface
 * adds the global variables and the current test case and test action.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestCaseArgumentContext
    {
        ITestScript CurrentScript { get; }

        ITestExecution4 Execution { get; }
    }

    [ReleasedInterface]
    public interface ITestCaseArgumentContext2 : ITestCaseArgumentContext
    {
        IVariableCollection GlobalVariables { get; }
        ITestScriptTestCase CurrentTestCase { get; }
        ITestAction CurrentTestAction { get; }
    }
}
