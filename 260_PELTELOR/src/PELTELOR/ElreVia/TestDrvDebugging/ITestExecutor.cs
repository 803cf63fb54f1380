using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;


namespace PELTELOR.ElreVia.TestDrvDebugging
{
    /// <summary>
    /// Contract each debugging test action implements; Verb names the action, Execute runs it with
    /// the case's input and output arguments, and ConfigEntries with CreateConfigPages describe and
    /// edit the configuration that action needs.
    /// </summary>
    internal interface ITestExecutor
    {
        /// <summary>Verb for the action</summary>
        string Verb { get; }
        /// <summary>Executes the action</summary>
        /// <param name="action"></param>
        /// <param name="inputArgs"></param>
        /// <param name="outputArgs"></param>
        /// <param name="context"></param>
        void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

        /// <summary>Gets the configuration entry descriptions for the action</summary>
        ITestConfigurationEntryDescription[] ConfigEntries { get; }
        /// <summary>Creates one or multiple configuration pages for the action</summary>
        /// <param name="action"></param>
        ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);
    }
}
