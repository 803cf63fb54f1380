/*
 * Runs the project "cleanactiveapp" batch command with "--force" on the primary project and turns
 * any failure into a test failure. It fails as a precondition error when no primary project is
 * loaded. An IOException is retried up to five attempts in all, while any other exception fails at
 * once.
 */
using System;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Commands;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static class TestActionCleanActiveApplication
    {
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[0];
        public const string VERB = "CleanActiveApplication";

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Total attempts, counting the first. Four IOExceptions in a row give four 3-second
            // waits, about 12 seconds, before the fifth and last try.
            const int RETRY_COUNT = 5;
            int nRetryCount = 0;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            while(nRetryCount < RETRY_COUNT)
            {
                nRetryCount++;
                try
                {
                    var command = APEnvironment.Engine.CommandManager.GetBatchCommand("project", "cleanactiveapp");
                    command.ExecuteBatch("--force");
                    // Leaves the loop as soon as one attempt completes.
                    break;
                }
                catch (IOException ex)
                {
                    // On the fifth IOException the failure is reported instead of retried.
                    // Otherwise, pending UI messages are pumped before sleeping.
                    if (nRetryCount >= RETRY_COUNT) throw new TestFailedException(string.Format(Strings.Error_CleanActiveApp_Pattern, ex.Message), ex);
                    Application.DoEvents();
                    Thread.Sleep(3000);
                }
                catch (Exception ex)
                {
                    throw new TestFailedException(string.Format(Strings.Error_CleanActiveApp_Pattern, ex.Message), ex);
                }
            }
        }
    }
}
