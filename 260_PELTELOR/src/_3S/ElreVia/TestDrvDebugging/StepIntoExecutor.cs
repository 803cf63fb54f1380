/*
 * Implements a test action that asks the breakpoint manager to step into for the application named
 * in the action, and turns any exception into a test failure.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    class StepIntoExecutor : ITestExecutor
    {
        public string Verb
        {
            get { return "StepInto"; }
        }

        public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
        {
            // The application guid is read outside the try, so an exception from this call is not
            // wrapped into TestFailedException.
            Guid application = Common.GetApplication(action);
            try
            {
                // The step request is only issued; the resulting stop position is not checked
                // here.
                Common.BPMgr.StepInto(application);
            }
            catch (Exception exc)
            {
                throw new TestManager.Execution.TestFailedException(exc.Message, exc);
            }
        }

        public TestManager.Execution.ITestConfigurationEntryDescription[] ConfigEntries
        {
            get { return Common.EMPTY_CONFIG_ENTRIES; }
        }

        public TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(TestManager.Storage.ITestAction action)
        {
            // The configuration page only asks for the application and is titled with the StepInto
            // resource.
            return new TestManager.Editor.ITestCaseConfiguratorPage[] { new SelectApplicationConfiguratorPage(action, Properties.Resources.StepInto) };
        }
    }
}
