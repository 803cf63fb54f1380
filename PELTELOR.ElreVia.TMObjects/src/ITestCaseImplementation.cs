// Written for this build: the interface of the object driver's test cases (not shipped with 266), from the driver that
// holds them by verb and runs them.
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMObjects
{
    internal interface ITestCaseImplementation
    {
        void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs);

        /// <summary>The descriptions of the step's configuration entries.</summary>
        ITestConfigurationEntryDescription[] GetConfigEntries();

        /// <summary>The pages of the test case editor for the step.</summary>
        ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);
    }
}
