/*
 * Implements a test action that disables one breakpoint, found from the action settings and the
 * input arguments, and fails the test when no such breakpoint exists or disabling throws.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    class DisableBreakpointExecutor : ITestExecutor
    {
        public string Verb
        {
            get { return "DisableBreakpoint"; }
        }

        public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
        {
            try
            {
                // The lookup runs inside the try, so any exception it raises is reported as a test
                // failure.
                Breakpoints.IBP bp = Common.FindBreakpoint(action, inputArgs);
                if (bp == null)
                {
                    // A missing breakpoint is a test failure, not a silent no-op.
                    throw new TestManager.Execution.TestFailedException(Properties.Resources.BreatpointDoesNotExist);
                }
                Common.BPMgr.DisableBreakpoint(bp);
            }
            catch (TestManager.Execution.TestFailedException)
            {
                // Rethrown unchanged so the missing-breakpoint failure is not wrapped again by the
                // general handler below.
                throw;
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
            // The page lets the user pick one breakpoint and is titled with the DisableBreakpoint
            // resource.
            return new TestManager.Editor.ITestCaseConfiguratorPage[] { new SelectBreakpointConfiguratorPage(action, Properties.Resources.DisableBreakpoint, true) };
        }
    }
}
