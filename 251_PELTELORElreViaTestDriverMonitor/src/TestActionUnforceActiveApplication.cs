/*
 * Runs the online unforceactiveapplication batch command for the primary project's active
 * application. The test fails if the command throws or if any message is captured while it runs.
 * Preconditions are checked in order: a primary project, an online application for its active
 * application, and a login. An UnexpectedMessageService is installed around the command and
 * uninstalled in a finally block, and the texts it collects become the failure message.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Management;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using Factories = PELTELOR.ElreVia.TestDriverMonitoring.Factories;
using Helpers = PELTELOR.ElreVia.TestDriverMonitoring.Helpers;
using Strings = PELTELOR.ElreVia.TestDriverMonitoring.Strings;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    internal static class TestActionUnforceActiveApplication
    {
        #region [TestActionUnforceActiveApplication] - members

        public const string VERB = "UnforceActiveApplication";

        #endregion //[TestActionUnforceActiveApplication] - members


        #region [TestActionUnforceActiveApplication] - public methods

        /// <summary>
        /// TestActionExecutor Run.
        /// </summary>
        /// <param name="action">The specified test action.</param>
        /// <param name="inputArgs">Input for the test action.</param>
        /// <param name="outputArgs">Output for the test action.</param>
        /// <param name="context">Combination of all single tests (hierarchical test cases).</param>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs,
            IExecutionContext context)
        {
            // get primary project
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            // A missing environment is reported as TestPreconditionsException, kept separate from
            // the TestFailedException used once the command has been tried.
            if (project == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(project.ActiveApplication);
            if (app == null)
                throw new TestPreconditionsException(Strings.Error_NoActiveApplication);

            // Checked before any message service is installed, so an offline application fails
            // without touching the engine's message service.
            if (!app.IsLoggedIn)
                throw new TestPreconditionsException(Strings.Error_ActiveApplicationIsNotOnline);

            // Create chooses a subclass by the interface version of the engine's message service.
            // Its constructor throws TestFailedException if the engine is not IEngine2, which
            // happens before the try block.
            UnexpectedMessageService service = UnexpectedMessageService.Create(APEnvironment.Engine);
            try
            {
                // Install sits inside the try, so the finally block calls Uninstall even when
                // Install or the command throws.
                service.Install();

                // Runs with an empty argument array; any message the command raises goes to the
                // installed service.
                SystemInstances.Engine.CommandManager.GetBatchCommand(new string[] { "online", "unforceactiveapplication" }).ExecuteBatch(new string[0]);
            }
            catch (Exception e)
            {
                throw new TestFailedException(Strings.Error_FailedToExecuteUnforceActiveApplicationCommand + e.Message, e);
            }
            finally
            {
                service.Uninstall();
            }

            // Read after Uninstall has run, so even a command that completed but raised one
            // warning fails the test.
            if (service.Errors.Count > 0)
            {
                StringBuilder errorResults = new StringBuilder();
                errorResults.Append(Strings.Error_UnexpectedMessagesOccurred);
                foreach (string errorMessage in service.Errors)
                {
                    // Each collected text is prefixed with a <br /> tag, so two errors give the
                    // heading followed by two lines that each start with the tag.
                    errorResults.AppendLine("<br />" + errorMessage);
                }
                throw new TestFailedException(errorResults.ToString());
            }            
        }

        /// <summary>
        /// Configuration Entries for this test action
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] { };

        #endregion //[TestActionUnforceActiveApplication] - public methods
    }
}
