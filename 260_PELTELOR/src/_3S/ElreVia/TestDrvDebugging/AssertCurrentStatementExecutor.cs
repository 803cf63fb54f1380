/*
 * Implements a test action that waits until an online application is in an expected state and is
 * stopped at an expected statement, and fails the test if that does not happen. Execute reads the
 * application, the timeout and the expected states from the action, and builds an
 * ExpectedStatement from the same action. It then polls both the state and the statement until
 * both match or the timeout runs out. ExpectedStatement reads its criteria once, at construction,
 * and CheckPosition compares them with the current statement reported by Common. Any exception
 * other than TestFailedException is wrapped into one, so callers see a single failure type.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    class AssertCurrentStatementExecutor : ITestExecutor
    {
        /// <summary>
        /// Holds the expected stop location. Instance path and task are read with a null default
        /// and hit count with -1, so a missing setting disables that criterion in CheckPosition.
        /// </summary>
        private class ExpectedStatement
        {
            private Guid objectGuid;
            private int nProjectHandle = -1;
            private long nPosition = -1;
            private string stInstancePath = "";
            private string stTask = "";
            private int nHitCount = -1;

            public ExpectedStatement(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
            {
                Common.GetSourcePosition(action, out nProjectHandle, out objectGuid, out nPosition);
                stInstancePath = Common.GetOptionalString(action, Common.CFG_INSTANCEPATH, null);
                // Placeholder substitution runs only when an instance path is configured; a null
                // path stays null and skips the instance comparison.
                if (stInstancePath != null)
                {
                    stInstancePath = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stInstancePath, inputArgs, Common.CFG_INSTANCEPATH);
                }
                stTask = Common.GetOptionalString(action, Common.CFG_TASK, null);
                nHitCount = Common.GetOptionalInt(action, Common.CFG_HITCOUNT, -1);
            }

            /// <summary>
            /// Returns true only when the current statement matches every configured criterion. On
            /// failure error gets a resource message, and on success it gets "", which Execute uses
            /// to tell a mismatch from a match.
            /// </summary>
            public bool CheckPosition(Core.Online.IOnlineApplication app, out string error)
            {
                int nCurProjectHandle;
                Guid curGuid;
                long nCurPosition;
                int nCurRow;
                string stCurInstancePath;
                string stCurTask;
                int nCurHitCount;
                // An unreadable current statement is reported as a false result rather than
                // thrown, so Execute keeps polling instead of aborting.
                if (!Common.GetCurrentStatement(app.ApplicationGuid, out nCurProjectHandle, out curGuid, out nCurPosition, out nCurRow, out stCurInstancePath, out stCurTask, out nCurHitCount))
                {
                    error = Properties.Resources.CouldNotObtainCurrentStatement;
                    return false;
                }
                // Project handle and object guid must match exactly, and the position is checked
                // through CheckPositionMatch together with the current row. Instance path and task
                // are compared case-insensitively and only when configured. Hit count is compared
                // only when it is 0 or more, so the default -1 ignores it.
                if (nProjectHandle != nCurProjectHandle
                    || objectGuid != curGuid
                    || !Common.CheckPositionMatch(nPosition, nCurPosition, nCurRow)
                    || (stInstancePath != null && !string.Equals(stInstancePath, stCurInstancePath, StringComparison.OrdinalIgnoreCase))
                    || (stTask != null && !string.Equals(stTask, stCurTask, StringComparison.OrdinalIgnoreCase))
                    || (nHitCount >= 0 && nHitCount != nCurHitCount) )
                {
                    // The expected side is formatted with row 0 because only a position, not a
                    // row, is stored for it.
                    error = string.Format(Properties.Resources.CurrentStatementMismatch, Common.GetCurrentStatementString(nProjectHandle, objectGuid, nPosition, 0, stInstancePath, stTask, nHitCount), Common.GetCurrentStatementString(nCurProjectHandle, curGuid, nCurPosition, nCurRow, stCurInstancePath, stCurTask, nCurHitCount));
                    return false;
                }
                error = "";
                return true;
            }
        }

        public string Verb
        {
            get { return "AssertCurrentStatement"; }
        }

        public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
        {
            Guid application = Common.GetApplication(action);
            // Timeout is in milliseconds and defaults to 5000; the expected states default to the
            // "breakpoint" config string.
            long nTimeout =  Common.GetOptionalLong(action, Common.CFG_TIMEOUT, 5000L);
            ExpectedApplicationStates appState = ExpectedApplicationStates.FromConfigString(Common.GetOptionalString(action, Common.CFG_APPLICATIONSTATES, "breakpoint"));
            ExpectedStatement expectedStatement = new ExpectedStatement(action, inputArgs);
            try
            {
                Core.Online.IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(application);
                if (onlineApp == null)
                {
                    throw new TestManager.Execution.TestPreconditionsException("Could not get the OnlineApplication object for the given application guid");
                }
                // Elapsed time is measured in DateTime ticks: with the 5000 ms default, the loop
                // runs while the difference is at most 5000 * 10000 = 50,000,000 ticks.
                long startTicks = DateTime.Now.Ticks;
                bool bStateOk = false;
                string error = "";
                while(DateTime.Now.Ticks - startTicks <= nTimeout * TimeSpan.TicksPerMillisecond)
                {
                    // Pumps pending window messages on each pass, because this busy loop runs on
                    // the calling thread and would otherwise block message processing until the
                    // timeout.
                    System.Windows.Forms.Application.DoEvents();
                    bStateOk = appState.CheckState(onlineApp);
                    // CheckPosition runs only once the state matches. error keeps the message of
                    // the last pass, so after a break it is empty and after a timeout it describes
                    // the last mismatch.
                    if (bStateOk && expectedStatement.CheckPosition(onlineApp, out error))
                    {
                        break;
                    }
                }
                // A state that was never reached is reported in preference to a statement
                // mismatch.
                if(!bStateOk)
                {
                    throw new TestManager.Execution.TestFailedException(string.Format(Properties.Resources.ApplicationStateNotReached, appState.ToConfigString(), Common.GetAppStateAsString(onlineApp)));
                }
                // The call stack is added to the report before the statement verdict, so it is
                // recorded even when the test then fails on a mismatch.
                if (context != null)
                {
                    context.ReportHelper.AddResultInformation(Common.GetCallstackAsString(onlineApp), TestManager.Execution.Scope.Test);
                }
                // A non-empty error means the state was reached but the last statement check
                // before the timeout did not match.
                if (!string.IsNullOrEmpty(error))
                {
                    throw new TestManager.Execution.TestFailedException(error);
                }
            }
            catch (TestManager.Execution.TestFailedException)
            {
                // Rethrown unchanged so failures raised above are not wrapped again by the general
                // handler below.
                throw;
            }
            catch (Exception exc)
            {
                // Any other error, such as a missing online application, becomes a test failure
                // that keeps the original exception as its inner exception.
                throw new TestManager.Execution.TestFailedException(exc.Message, exc);
            }
        }

        public TestManager.Execution.ITestConfigurationEntryDescription[] ConfigEntries
        {
            get { return Common.EMPTY_CONFIG_ENTRIES; }
        }

        public TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(TestManager.Storage.ITestAction action)
        {
            // A single page edits the expected statement criteria for this action.
            return new TestManager.Editor.ITestCaseConfiguratorPage[] { new CurrentStatementConfiguratorPage(action) };
        }
    }
}
