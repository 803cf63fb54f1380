// Written for this build: the other half of the base test driver's runner (not shipped with 259): the verbs its shipped half
// dispatches to but does not hold (SetActiveApplication, Login, OnlineChange, CreateOfflineBootproject), built from what that
// half holds (their configuration entries and models, the login prompt patterns, the credentials context, the batch commands).
// The test manager's test case editor finds the runner's pages through ITestCaseConfigurator.
using System;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase
{
    partial class BaseTestRunner : ITestCaseConfigurator
    {
        /// <summary>Makes the application named by its full (dotted) name the active application of the primary project.</summary>
        private void SetActiveApplication(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            ITestActionConfigurationEntry entry = action.Configuration[CFG_FULL_APP_NAME];
            string stAppName = entry == null ? null : APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(entry.Value, inputArgs, CFG_FULL_APP_NAME);
            if (string.IsNullOrEmpty(stAppName))
                throw new MissingTestActionConfigurationEntryException("Missing application name", action.Title, CFG_FULL_APP_NAME, Name);

            IProject project = PrimaryProjectOrThrow();
            Guid[] applications = TMBaseHelper.GetObjectsByNamePath(project.Handle, stAppName, typeof(IApplicationObject));
            if (applications.Length == 0)
                throw new TestPreconditionsException("Application not found: " + stAppName);
            if (applications.Length > 1)
                throw new TestPreconditionsException("Ambiguous application: " + stAppName);
            project.ActiveApplication = applications[0];
        }

        /// <summary>
        /// Logs in to the active application with the host's login command, the login's prompts answered as configured
        /// (and with the configured user, if one is given); fails when the application is not logged in afterwards or an
        /// expected prompt did not come.
        /// </summary>
        private void Login(ITestAction action, IExecutionContext context)
        {
            var model = new LoginModel();
            model.Load(TMBaseHelper.CreateDataWrapper(action));
            Guid activeApplication = ActiveApplicationOrThrow();

            GenericMessageService messageService = GenericMessageService.Create(APEnvironment.Engine);
            PrepareLoginMessageService(model, messageService);
            messageService.Install(context, false);
            try
            {
                using (string.IsNullOrEmpty(model.UserName) ? null : APEnvironment.OnlineManager.SetTemporaryLoginCredentialsContext(new TestLoginCredentialsContext(model.UserName, model.PassWord)))
                    RunBatchCommand("online", "login");

                IOnlineApplication onlineApplication = APEnvironment.OnlineManager.GetApplication(activeApplication);
                if (onlineApplication == null || !onlineApplication.IsLoggedIn)
                    throw new TestFailedException("The active application is not logged in.");
                messageService.Check();
            }
            finally
            {
                messageService.Uninstall();
            }
        }

        /// <summary>
        /// Changes the logged-in active application online with the host's online change command, its prompts (variable
        /// location changed, compile errors, program not changed) answered as configured.
        /// </summary>
        private void OnlineChange(ITestAction action, IExecutionContext context)
        {
            var model = new OnlineChangeModel();
            model.Load(TMBaseHelper.CreateDataWrapper(action));
            PromptResult locationChanged = model.QueryLocationChangedAsResult;
            PromptResult compileErrors = model.QueryCompileErrorsAsResult;
            PromptResult notChanged = model.QueryNotChangedAsResult;

            Guid activeApplication = ActiveApplicationOrThrow();
            IOnlineApplication onlineApplication = APEnvironment.OnlineManager.GetApplication(activeApplication);
            if (onlineApplication == null || !onlineApplication.IsLoggedIn)
                throw new TestPreconditionsException("The active application is not logged in.");

            GenericMessageService messageService = GenericMessageService.Create(APEnvironment.Engine);
            LoginMessagePattern.AddMessage(messageService.ExpectedMessages, MessageType.Query, "QueryLocationChangedFullDownload", locationChanged, PromptSelection.First, false);
            LoginMessagePattern.AddMessage(messageService.ExpectedMessages, MessageType.Query, OnlineChangeModel.CFG_QUERY_COMPILEERRORS, compileErrors, PromptSelection.First, false);
            LoginMessagePattern.AddMessage(messageService.ExpectedMessages, MessageType.Query, OnlineChangeModel.CFG_QUERY_NOTCHANGED, notChanged, PromptSelection.First, false);
            messageService.UnknownMessageHandling = UnknownMessageHandling.ForwardToPreviousService;
            messageService.Install(context, false);
            try
            {
                RunBatchCommand("online", "onlinechange");
                messageService.Check();
            }
            finally
            {
                messageService.Uninstall();
            }
        }

        /// <summary>Writes the boot application of the active application (offline, no controller needed) into the configured folder.</summary>
        private void CreateOfflineBootproject(ITestAction action, IExecutionContext context)
        {
            string stFolder = TMBaseHelper.CreateDataWrapper(action).ReadString(CFG_FILE_NAME, "");
            if (string.IsNullOrEmpty(stFolder))
                throw new MissingTestActionConfigurationEntryException("Missing folder of the boot application", action.Title, CFG_FILE_NAME, Name);
            ActiveApplicationOrThrow();
            try
            {
                Directory.CreateDirectory(stFolder);
            }
            catch (Exception ex)
            {
                throw new TestExecutionArgumentException(string.Format("The folder '{0}' can not be accessed or created: {1}", stFolder, ex.Message), CFG_FILE_NAME, ex);
            }
            RunBatchCommand("online", "createbootapplication", stFolder);
        }

        private static IProject PrimaryProjectOrThrow()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new TestPreconditionsException("No project loaded.");
            return project;
        }

        private static Guid ActiveApplicationOrThrow()
        {
            IProject project = PrimaryProjectOrThrow();
            Guid activeApplication = project.ActiveApplication;
            if (activeApplication == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(project.Handle, activeApplication))
                throw new TestPreconditionsException("No active application.");
            return activeApplication;
        }

        /// <summary>Runs the host command with these batch words (category, command) and arguments; failures fail the step.</summary>
        private static void RunBatchCommand(string stCategory, string stCommand, params string[] arguments)
        {
            ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand(stCategory, stCommand);
            if (command == null)
                throw new TestPreconditionsException("Command not found: " + stCategory + " " + stCommand);
            try
            {
                command.ExecuteBatch(arguments);
            }
            catch (TestManagerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
        }
    }
}
