/*
 * Implements a test action that clears every breakpoint of the application named in the action,
 * and turns any exception from the breakpoint manager into a test failure.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    class DeleteAllBreakpointsExecutor : ITestExecutor
    {
        public string Verb
        {
            get { return "DeleteAllBreakpoints"; }
        }

        public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
        {
            // The application guid is read outside the try, so an exception from this call is not
            // wrapped into TestFailedException.
            Guid application = Common.GetApplication(action);
            try
            {
                // Each breakpoint returned for the application is cleared one at a time; an empty
                // list makes the action succeed without doing anything.
                foreach (Breakpoints.IBP bp in Common.BPMgr.GetBreakpoints(application))
                {
                    Common.BPMgr.ClearBreakpoint(bp);
                }
            }
            catch(Exception exc)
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
            // The configuration page only asks for the application and is titled with the
            // DeleteAllBreakpoints resource.
            return new TestManager.Editor.ITestCaseConfiguratorPage[] { new SelectApplicationConfiguratorPage(action, Properties.Resources.DeleteAllBreakpoints) };
        }
    }
}
