/*
 * Implements a test action that runs the online application named in the action through one cycle,
 * and fails the test when no online application exists for that guid or the call throws.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    class SingleCycleExecutor : ITestExecutor
    {
        public string Verb
        {
            get { return "SingleCycle"; }
        }

        public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
        {
            // The application guid is read outside the try, so an exception from this call is not
            // wrapped into TestFailedException.
            Guid application = Common.GetApplication(action);
            try
            {
                Core.Online.IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(application);
                if (onlineApp == null)
                {
                    // The general handler below also catches this TestFailedException and wraps it
                    // in a new one with the same message, keeping this one as its inner exception.
                    throw new TestManager.Execution.TestFailedException(Properties.Resources.OnlineApplicationDoesNotExist);
                }
                // A single call on the online application; no state is checked afterwards.
                onlineApp.SingleCycle();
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
            // SingleCycle resource.
            return new TestManager.Editor.ITestCaseConfiguratorPage[] { new SelectApplicationConfiguratorPage(action, Properties.Resources.SingleCycle) }; 
        }
    }
}
