/*
 * Cleans all applications of the primary project, using the retry rules of the active-application
 * clean. The batch command object is fetched only to read its type GUID. The command is then run
 * with "--force" through ICommandManager2.ExecuteCommand. A missing primary project is a
 * precondition error. IOExceptions are retried up to five attempts in all, with a 3-second pause
 * between them, and any other exception ends the action as a test failure.
 */
using System;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static class TestActionCleanAll
    {
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[0];
        public const string VERB = "CleanAll";

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            const int RETRY_COUNT = 5;
            int nRetryCount = 0;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            while (nRetryCount < RETRY_COUNT)
            {
                nRetryCount++;
                try
                {
                    var commandExecuter = APEnvironment.Engine.CommandManager.GetBatchCommand("project", "cleanall");
                    // ExecuteCommand exists only on ICommandManager2. A command manager without it
                    // fails the action, because the command cannot be run by GUID.
                    if (!(APEnvironment.Engine.CommandManager is ICommandManager2 commandManager))
                        throw new TestFailedException("ICommandManager2 needed");
                    commandManager.ExecuteCommand(TypeGuidAttribute.FromObject(commandExecuter).Guid, "--force");
                    break;
                }
                catch (IOException ex)
                {
                    // After the fifth IOException the error is reported. Earlier ones pump UI
                    // messages and wait 3 seconds before the next attempt.
                    if (nRetryCount >= RETRY_COUNT) throw new TestFailedException(string.Format(Strings.Error_CleanAll_Pattern, ex.Message), ex);
                    Application.DoEvents();
                    Thread.Sleep(3000);
                }
                catch (Exception ex)
                {
                    throw new TestFailedException(string.Format(Strings.Error_CleanAll_Pattern, ex.Message), ex);
                }
            }
        }
    }
}
