/*
 * Contract for an executor that runs one kind of test action, named by Verb, and describes its
 * configuration entries and editor pages for the TestManager GUI.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    internal interface ITestExecutor
    {
        string Verb { get; }

        void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs);

        // to support TestManager GUI
        ITestConfigurationEntryDescription[] ConfigEntries { get; }

        ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);
    }
}
